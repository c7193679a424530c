/*
 * Starts a DalnetecModuleHost and prints the configured address. It then blocks the main thread on
 * a ManualResetEvent, which Ctrl+C or process exit sets, and finally closes the host and returns
 * 0.
 */
using System;
using System.Threading;
using Dalnetec.Zenvivo;

namespace Dalnetec.Host
{
    /// <summary>
    /// ZENVIVO 主机：创建并打开 DalnetecModuleHost，直到收到停止信号
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var host = Start();
            Console.WriteLine("ZENVIVO host started on " + Dalnetec.Utility.AppUtils.Dalnetec_ZENVIVO);
            var stop = new ManualResetEvent(false);
            // Setting Cancel stops Ctrl+C from ending the process at once, so WaitOne returns and
            // the host is closed before Main exits.
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
            stop.WaitOne();
            host.Close();
            return 0;
        }

        /// <summary>
        /// 创建并打开模块主机
        /// </summary>
        public static DalnetecModuleHost Start()
        {
            var host = new DalnetecModuleHost();
            host.Open();
            return host;
        }
    }
}
