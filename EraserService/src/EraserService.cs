/*
 * Runs as a Windows service that periodically launches Eraser.exe once for each configured entry.
 * The constructor creates the timer, OnStart sets its interval from the "minute" app setting and
 * starts it, and OnStop stops it. Each tick reloads the settings through EraseConf and runs one
 * Eraser.exe per row, one after another, capturing its output in LastRun.log. Startup notes and
 * errors go to EraseService.log, and both logs sit in the executable's directory.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceProcess;
using System.Configuration;
using System.Timers;
using System.Threading;
using System.IO;

namespace EraserService
{
    public partial class EraserService : ServiceBase
    {
        /// <summary>
        /// Rows returned by loadSettings; a row is used only with at least six fields: path, days,
        /// filter, recursive flag, size in KB and remove-directory flag.
        /// </summary>
        List<string[]> MyConf;
        

        private System.Timers.Timer t1;
        /// <summary>
        /// Elapsed is raised on thread-pool threads, so ticks can overlap; this lock keeps runs,
        /// MyConf and LastRun.log to one tick at a time.
        /// </summary>
        private object tickLock = new object();
        public EraserService()
        {
            InitializeComponent();
            // Default of 60000 ms stays in effect when the "minute" setting is missing or empty.
            t1 = new System.Timers.Timer(60000);
            t1.Elapsed += new ElapsedEventHandler(this.timer_Tick);
            // Makes the log paths built from Environment.CurrentDirectory resolve next to the
            // service executable.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
        }

        protected override void OnStart(string[] args)
        {
            try
            {
                // Overwrites any earlier log, so it only covers the current service start.
                File.WriteAllText(Environment.CurrentDirectory+ "\\EraseService.log", "ServiceStart" + "\r\n");
                Thread.Sleep(5000);
                string st = ConfigurationManager.AppSettings["minute"];
                if (!String.IsNullOrEmpty(st))
                {
                    try
                    {
                       // For example "15" gives 15 * 60 * 1000 = 900000 ms; "0" or a non-number
                       // throws, since Interval must be positive, and falls back to 10 minutes.
                       t1.Interval = Convert.ToInt64(st) * 60 * 1000;
                    }
                    catch (Exception)
                    {
                        t1.Interval = 10 *  60000;
                    }
                }
                File.AppendAllText(Environment.CurrentDirectory + "\\EraseService.log", "interval is set for:"+Convert.ToString(t1.Interval/1000/60)+" minute/s " + "\r\n");
                t1.Start();
                
            }
            catch (Exception _e)
            {
                // The timer is still started, so ticks run with whatever interval was set before
                // the failure.
                File.AppendAllText(Environment.CurrentDirectory+("\\EraseService.log"), _e.Message);
                t1.Start();
                
            }
            
            
        }

        protected override void OnStop()
        {
            t1.Stop();
        }

        public void timer_Tick(Object sender, ElapsedEventArgs args)
        {
            // A tick that fires while the previous run is still going is skipped.
            if (!Monitor.TryEnter(tickLock)) return;
            try
            {
                string path = "";
                string day = "0";
                string filter = "";
                string recursive = "no";
                string sizeKB = "0";
                string removedir = "no";

                // Emptied each tick so it holds only the latest run's output, which
                // EraserOutputHandler appends.
                File.WriteAllText(Environment.CurrentDirectory+"\\LastRun.log", "");
                Process p1;
                eraser.EraseConf ec = new eraser.EraseConf();
                MyConf = ec.loadSettings();


                foreach (string[] s in MyConf)
                {
                    p1 = new Process();
                    if (s.Length >= 6)
                    {
                        path = s[0];
                        day = s[1];
                        filter = s[2];
                        // Convert.ToBoolean accepts only "True" or "False" text; anything else
                        // throws and ends the whole tick in the catch below.
                        if (Convert.ToBoolean(s[3]))
                        {
                            recursive = "yes";
                        }
                        else
                        {
                            recursive = "no";
                        }

                        sizeKB = s[4];
                        if (Convert.ToBoolean(s[5]))
                        {
                            removedir = "yes";
                        }
                        else
                        {
                            removedir = "no";
                        }
                        // Quotes are stripped from the path because it is wrapped in quotes in the
                        // arguments, and spaces from the other values because they are passed
                        // unquoted.
                        path = (path ?? "").Replace("\"", "");
                        day = (day ?? "").Replace("\"", "").Replace(" ", "");
                        filter = (filter ?? "").Replace("\"", "").Replace(" ", "");
                        sizeKB = (sizeKB ?? "").Replace("\"", "").Replace(" ", "");
                        p1.StartInfo.FileName = "Eraser.exe";
                        p1.StartInfo.Arguments = "/P:\"" + path + "\" /D:" + day + " /F:" + filter + " /R:" + recursive + " /S:" + sizeKB + " /E:" + removedir;
                        p1.StartInfo.UseShellExecute = false;
                        p1.StartInfo.RedirectStandardOutput = true;
                        p1.OutputDataReceived += new DataReceivedEventHandler(EraserOutputHandler);
                        p1.StartInfo.RedirectStandardInput = true;
                        p1.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                        p1.StartInfo.UseShellExecute = false;
                        p1.StartInfo.CreateNoWindow = true;
                        p1.Start();
                        p1.BeginOutputReadLine();
                        // Waiting here makes the entries run strictly one after another.
                        p1.WaitForExit();


                    }
                    p1.Dispose();


                }
            }
            catch (Exception e)
            {
                // Overwrites EraseService.log, replacing the startup lines with the timestamp and
                // error of this failure.
                File.WriteAllText(Environment.CurrentDirectory + "\\EraseService.log",DateTime.Now.ToString());
                File.AppendAllText(Environment.CurrentDirectory + "\\EraseService.log", e.Message);
                File.AppendAllText(Environment.CurrentDirectory + "\\EraseService.log", e.StackTrace);
            }
            finally
            {
                Monitor.Exit(tickLock);
            }
        }

        private void EraserOutputHandler(object sendingProcess, DataReceivedEventArgs outLine)
        {
            if (!String.IsNullOrEmpty(outLine.Data))
            {
                File.AppendAllText(Environment.CurrentDirectory+"\\LastRun.log", outLine.Data + "\r\n");
            }
        }
    }
}
