/*
 * Broadcasts language switches: OnLanguageChanged synchronously calls every LanguageChanged
 * subscriber, and does nothing when there are none.
 */
using System;

namespace QuaviNia
{
    /// <summary>
    /// 语言切换通知：主窗口换入新的语言字典后调用 OnLanguageChanged。
    /// </summary>
    public static class LanguageManager
    {
        public static event Action LanguageChanged;

        public static void OnLanguageChanged()
        {
            LanguageChanged?.Invoke();
        }
    }
}
