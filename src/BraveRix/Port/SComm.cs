/*
 * Buffers bytes from an ICommunication and hands them to raw-data listeners and analyzers. Each
 * DataReceived event appends the available bytes to one shared list, passes the new chunk to every
 * OnRaw handler, then lets each analyzer in Results search the whole list and run Analyze on any
 * frame it found.
 */
using System;
using System.Collections.Generic;

#pragma warning disable 1591

namespace BraveRix.Port
{
    public class SComm
    {
        // 原始数据处理事件
        public delegate void RawHandler(byte[] bytes);
        public event RawHandler OnRaw;

        /// <summary>
        /// Accumulates bytes across events, so analyzers can see frames split over several reads.
        /// </summary>
        private readonly List<byte> _dataList = new List<byte>();
        private readonly List<RawHandler> _listRawHandler = new List<RawHandler>();

        public SComm(ICommunication comm, IAnalyzerCollection result)
        {
            if (comm == null)
            {
                throw new NullReferenceException("通讯模块没有引用对象");
            }

            Comm = comm;
            Results = result;
            Comm.DataReceived += CommDataReceived;
            ReadBufferSize = 2048;
        }

        /// <summary>
        /// 消息到达事件处理
        /// </summary>
        /// <param name="icommunication"></param>
        private void CommDataReceived(ICommunication icommunication)
        {
            int n = icommunication.BytesToRead;
            byte[] buf = new byte[n];
            icommunication.Read(buf, 0, n);

            // The check runs before appending, so the list can exceed ReadBufferSize by one chunk:
            // with the default 2048 and 2050 bytes held, the next chunk replaces them all.
            if (_dataList.Count > ReadBufferSize)
                _dataList.Clear();

            _dataList.AddRange(buf);

            if (OnRaw != null)
            {
                _listRawHandler.Clear();
                // A handler throwing InvalidOperationException is unsubscribed after the loop; any
                // other exception escapes and skips the remaining handlers and all analyzers.
                foreach (RawHandler rawHandler in OnRaw.GetInvocationList())
                {
                    try
                    {
                        rawHandler(buf);
                    }
                    catch (InvalidOperationException)
                    {
                        _listRawHandler.Add(rawHandler);
                    }
                }

                foreach (RawHandler rh in _listRawHandler)
                    OnRaw -= rh;
            }

            foreach (IAnalyzer analysis in Results)
            {
                analysis.SearchBuffer(_dataList);
                if (analysis.Raw.Length != 0)
                {
                    analysis.Analyze();
                    // Emptying Raw keeps the Length check above false until SearchBuffer fills it
                    // again.
                    analysis.Raw = new byte[0];
                }
            }
        }

        /// <summary>
        /// 通讯对象
        /// </summary>
        public ICommunication Comm { get; set; }

        /// <summary>
        /// 接收数据最大容量
        /// </summary>
        public int ReadBufferSize { get; set; }

        /// <summary>
        /// 集合
        /// </summary>
        public IAnalyzerCollection Results { get; set; }
    }
}
