/*
 * Code-built modal dialog that collects a tag ID and two text lines for a single write. The three
 * TextBoxes are public so the caller reads them after ShowDialog returns true. The write button
 * closes the dialog with a true result only when the tag ID box holds text.
 */
using System.Windows.Controls;
using System.Windows;

namespace BraveRix
{
    public class SingleWriteDialog : Window
    {
        public TextBox TagIdTextBox { get; set; }
        public TextBox TagText1TextBox { get; set; }
        public TextBox TagText2TextBox { get; set; }

        public SingleWriteDialog()
        {
            Title = "单条写入";
            Width = 300;
            Height = 250;
            ResizeMode = ResizeMode.NoResize;

            StackPanel panel = new StackPanel
            {
                Margin = new Thickness(10)
            };

            // 标签号码输入框
            Label tagIdLabel = new Label { Content = "标签号码" };
            TagIdTextBox = new TextBox();
            panel.Children.Add(tagIdLabel);
            panel.Children.Add(TagIdTextBox);

            // 文本内容1输入框
            Label tagText1Label = new Label { Content = "文本内容1" };
            TagText1TextBox = new TextBox();
            panel.Children.Add(tagText1Label);
            panel.Children.Add(TagText1TextBox);

            // 文本内容2输入框
            Label tagText2Label = new Label { Content = "文本内容2" };
            TagText2TextBox = new TextBox();
            panel.Children.Add(tagText2Label);
            panel.Children.Add(TagText2TextBox);

            // 确定按钮
            Button okButton = new Button { Content = "写入", Margin = new Thickness(0, 10, 0, 0) };
            // Whitespace-only input passes this check. Closing the window any other way leaves
            // DialogResult unset, so ShowDialog returns false and the caller writes nothing.
            okButton.Click += (s, e) =>
            {
                // 标签号码不能为空
                if (!string.IsNullOrEmpty(TagIdTextBox.Text))
                {
                    DialogResult = true;
                    Close();
                }
                else
                {
                    MessageBox.Show("标签号码不能为空", "错误", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            };
            panel.Children.Add(okButton);

            // The stacked labels, boxes and button form the window's entire content.
            Content = panel;
        }
    }
}
