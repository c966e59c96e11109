/*
 * Third scene, which installs or reinstalls the printer driver and prints a test page. Install
 * runs on bw_setup: it launches one of three bundled installers chosen from Dev.Name and Dev.isCJ,
 * then polls WMI until a matching printer appears. If the install folder already exists,
 * bw_deleter first runs the uninstaller, deletes printers and driver files and waits for both to
 * disappear. Its completion handler then starts bw_setup, so a reinstall runs uninstall, cleanup
 * and install in that order. Each job raises the shared loading counter when it starts and lowers
 * it on completion.
 */
using PP_480_Manager.Device;
using PP_480_Manager.Layout;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Windows;
using System.Windows.Controls;

namespace PP_480_Manager.Controller
{
    class WorkManager : SceneMethod
    {
        private UserControl_Work uc_Work = null;
        private BackgroundWorker bw_setup;
        private BackgroundWorker bw_deleter;
        /// <summary>
        /// Replaced on each install; Bw_setup_DoWork reads its HasExited, so it must be the process
        /// started by the latest driverSetUp call.
        /// </summary>
        private Process ps_setup;
        private Process ps_uninstaller;
        private ProcessStartInfo psInfo_uninstaller;
        private DirectoryInfo dirInfo_uninstaller;
        private DirectoryInfo dirInfo_driverpack;

        public override void Init()
        {
            uc_Work = ClientWindowManager.ClientSceneManager.WindowMainClient.Work_View;
            //드라이버 설치/재설치
            uc_Work.btn1.Click += new RoutedEventHandler(Handle_DriverSetUp);
            //USB 포트 설정
            uc_Work.btn2.Click += new RoutedEventHandler(Handle_DriverSetUp);
            //테스트 출력
            uc_Work.btn3.Click += new RoutedEventHandler(Handle_PrintTest);
            // These objects are built once and reused for every click; the same uninstaller
            // Process is started again each time Handle_StartUnInstaller runs.
            InitProcess();
            InitWorker();
        }
        private void InitProcess()
        {
            // The uninstaller is expected in the same folder whose existence Handle_DriverSetUp
            // uses to choose between reinstall and fresh install.
            psInfo_uninstaller = new ProcessStartInfo
            {
                WorkingDirectory = "C:\\Program Files\\Beeprt",
                FileName = "unins000.exe"
            };
            ps_uninstaller = new Process
            {
                StartInfo = psInfo_uninstaller
            };
        }
        private void InitWorker()
        {
            // Cancellation support is needed because Bw_setup_DoWork calls CancelAsync, which
            // throws InvalidOperationException when it is off.
            bw_setup = new BackgroundWorker { WorkerSupportsCancellation = true };
            bw_deleter = new BackgroundWorker();

            // Both workers are started from the UI thread, so their Completed handlers run there
            // and may touch the overlay and show message boxes.
            bw_setup.DoWork += Bw_setup_DoWork;
            bw_deleter.DoWork += Bw_deleter_DoWork;
            bw_setup.RunWorkerCompleted += Bw_setup_RunWorkerCompleted;
            bw_deleter.RunWorkerCompleted += Bw_deleter_RunWorkerCompleted;

        }
        #region 드라이버 설치
        /// <summary>
        /// btn1 and btn2 differ only in the prompt text; both lead to the same
        /// uninstall-then-install or plain install path.
        /// </summary>
        private void Handle_DriverSetUp(object sender, RoutedEventArgs e)
        {
            string btn_name = (sender as Button).Name;
            // An unknown button leaves title and message empty, yet the Yes/No prompt is still
            // shown.
            string title = "";
            string msg = "";

            if (btn_name.Equals("btn1"))
            {
                title = "드라이버 설치";
                msg = "드라이버를 설치 / 재설치합니다.";
            }
            else if (btn_name.Equals("btn2"))
            {
                title = "USB 포트 설정";
                msg = "USB 포트 설정을 변경합니다.";
            }

            MessageBoxResult result
                = MessageBox.Show(msg, title, MessageBoxButton.YesNo);

            if (result == MessageBoxResult.Yes)
            {
                dirInfo_uninstaller = new DirectoryInfo(@"C:\Program Files\Beeprt");
                // An existing folder means a driver is present and must be removed first; the
                // install then starts from Bw_deleter_RunWorkerCompleted rather than here.
                if (dirInfo_uninstaller.Exists)
                {
                    //재설치 및 포트설정변경을 위해 설치된 드라이버를 삭제해야 함.
                    if (MessageBox.Show
                        ("드라이버를 재설치하기 위해 기존 드라이버를 삭제합니다.", "드라이버 삭제", MessageBoxButton.YesNo)
                        == MessageBoxResult.Yes)
                    {
                        Handle_StartUnInstaller();
                    }
                    else return;
                }
                else
                {
                    //설치해야되는 타입인 경우 설치
                    if (!bw_setup.IsBusy)
                    {
                        // The counter is raised before the worker starts;
                        // Bw_setup_RunWorkerCompleted lowers it again.
                        MainWindow.LoadingStackUp();
                        MainWindow.load.Visibility = Visibility.Visible;
                        bw_setup.RunWorkerAsync();
                    }
                }
            }
        }
        /// <summary>
        /// vCase 1 is the D model, 2 the ZENRERIX variant, 3 the other variants; any other value
        /// leaves FileName empty and Start fails.
        /// </summary>
        private void driverSetUp(int vCase)
        {
            ps_setup = new Process();

            Console.WriteLine(Directory.GetCurrentDirectory());
            // The Drivers folder is resolved against the process's current directory at the time
            // of the call, not against the executable's location.
            ps_setup.StartInfo.WorkingDirectory = Directory.GetCurrentDirectory() + @"\Drivers";

            switch (vCase)
            {
                // D타입 설치
                case 1:
                    ps_setup.StartInfo.FileName = "Old.exe";
                    break;
                case 2:
                    ps_setup.StartInfo.FileName = "Cj.exe";
                    break;
                case 3:
                    ps_setup.StartInfo.FileName = "All.exe";
                    break;
            }
            // Returns as soon as the installer has started; Bw_setup_DoWork then polls for the
            // result.
            ps_setup.Start();
        }

        private void Bw_setup_DoWork(object sender, DoWorkEventArgs e)
        {
            // Dev values are read once at the start, so scene changes during the install do not
            // change which installer runs.
            string hDev = Dev.Name;
            bool hCJ = Dev.isCJ;

            // Example: "PP-480D LABEL" picks case 1 whatever isCJ holds; "PP-480BT LABEL" picks
            // case 2 when isCJ is true and case 3 when it is false.
            if (hDev.Equals(Dev.PP480D))
            {
                driverSetUp(1);
            }
            else
            {
                if (hCJ)
                {
                    driverSetUp(2);
                }
                else
                {
                    driverSetUp(3);
                }
            }

            // Polls every second until a PP-480 printer appears; if the installer has exited and
            // none of its helper processes is still running first, the setup counts as cancelled.
            while (searchDriver().Count < 1)
            {
                // These counts only matter once the launched installer has exited; any one of them
                // still running keeps the loop waiting, with no time limit.
                Process[] processAll = Process.GetProcessesByName("All.tmp");
                Process[] processCj = Process.GetProcessesByName("Cj.tmp");
                Process[] processOld = Process.GetProcessesByName("Old.tmp");
                Process[] processSetup = Process.GetProcessesByName("Beeprt_DriverSetup");

                Console.WriteLine(processAll.Length.ToString() + "/" + processCj.Length.ToString()
                    + "/" + processOld.Length.ToString() + "/" + processSetup.Length.ToString());

                if (ps_setup.HasExited && processAll.Length == 0 && processCj.Length == 0 &&
                   processOld.Length == 0 && processSetup.Length == 0)
                {
                    // Setting e.Cancel is what makes RunWorkerCompleted report Cancelled; the
                    // return leaves the loop without waiting further.
                    bw_setup.CancelAsync();
                    e.Cancel = true;
                    return;
                }
                else
                {
                    Console.WriteLine("setup Thread 실행중");
                    System.Threading.Thread.Sleep(1000);
                }
            }
        }


        /// <summary>
        /// Runs after success, cancellation or an exception thrown in DoWork.
        /// </summary>
        private void Bw_setup_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

            // The counter is lowered first, and the overlay is hidden only when no other job is
            // still counted. Example: during a plain install only this job is counted, so 1 drops
            // to 0 and the overlay hides.
            MainWindow.LoadingStackDown();
            if (MainWindow.LoadingStackCheck())
            {
                MainWindow.load.Visibility = Visibility.Hidden;
            }

            if (e.Error == null)
            {
                if (e.Cancelled)
                {
                    Console.WriteLine("셋업 도중에 종료됨");
                    return;
                }
                else
                {
                    // Reaching this branch means a matching printer was found. Kill failures, such
                    // as a process that has already exited, are swallowed, and the empty catch
                    // also ends the loop at the first failure.
                    Process[] processSetup = Process.GetProcessesByName("Beeprt_DriverSetup");

                    //드라이버 설치에서 silent install(무음설치 했을 때 프로세서가 열림. 강제로 창을 닫아줌
                    try
                    {

                        foreach (Process p in processSetup)
                        {
                            p.Kill();
                        }
                    }
                    catch
                    {
                    }

                    // Only the D model gets extra queue settings; for the other models nothing
                    // more happens after a successful install.
                    if (Dev.Name.Equals(Dev.PP480D))
                    {
                        // DoWork already saw a printer, so this loop usually ends on its first
                        // check; it runs on the UI thread and blocks it until a match is found.
                        while (searchDriver().Count <= 0)
                        {
                        }
                        InitPP480D();
                        return;
                    }
                }
            }
            else
            {
                // e.Error holds the exception thrown in DoWork, for example Process.Start failing
                // on a missing installer file.
                MessageBox.Show("드라이버 설치에 실패하였습니다." + Environment.NewLine + e.Error.Message);
            }
        }
        #endregion

        #region 기존 드라이버 삭제
        /// <summary>
        /// Queries WMI for printers whose name contains the keyword, which matches all three model
        /// names and the driverKey queue. Any query error is logged and yields an empty or partial
        /// list, which callers read as fewer or no printers.
        /// </summary>
        private List<ManagementObject> searchDriver()
        {
            var keyWord = "PP-480";
            string Query = string.Format("SELECT * from Win32_Printer WHERE Name LIKE '%{0}%'", keyWord);

            List<ManagementObject> driver = new List<ManagementObject>();

            try
            {
                using (ManagementObjectSearcher MOS = new ManagementObjectSearcher(Query))
                using (ManagementObjectCollection MOC = MOS.Get())
                {
                    foreach (ManagementObject MO in MOC)
                    {
                        try
                        {
                            driver.Add(MO);
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e.Message);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

            Console.WriteLine("driver count => " + driver.Count.ToString());
            return driver;
        }
        /// <summary>
        /// The uninstaller is launched without waiting; Bw_deleter_DoWork then watches for its
        /// effects.
        /// </summary>
        private void Handle_StartUnInstaller()
        {
            // If the uninstaller cannot be started this throws, and neither the counter nor the
            // worker is touched.
            ps_uninstaller.Start();

            MainWindow.LoadingStackUp();
            MainWindow.load.Visibility = Visibility.Visible;
            bw_deleter.RunWorkerAsync();
        }
        /// <summary>
        /// Two waits of about 21 seconds each: first for every matching printer to vanish, then for
        /// the install folder to be removed by the uninstaller. Either timeout sets Cancel, and
        /// reaching the end without one counts as success.
        /// </summary>
        private void Bw_deleter_DoWork(object sender, DoWorkEventArgs e)
        {
            //최대 20초 동안 삭제 되었는지 확인
            int timeOut = 0;

            deletePrinter(searchDriver());
            deleteDriverPackage();

            // Trace: checks with timeOut 0 through 20 each sleep one second, so the 22nd check,
            // with timeOut 21, cancels after about 21 seconds.
            while (searchDriver().Count > 0)
            {
                if (timeOut > 20)
                {
                    e.Cancel = true;
                    return;
                }
                else
                {
                    timeOut++;
                    System.Threading.Thread.Sleep(1000);
                }
            }

            // Reset so the folder wait gets its own full time budget.
            timeOut = 0;

            while (true)
            {
                // A new DirectoryInfo is made on each pass so Exists reflects the current disk
                // state instead of a value cached by an earlier check.
                dirInfo_uninstaller = new DirectoryInfo(@"C:\Program Files\Beeprt");
                if (!dirInfo_uninstaller.Exists)
                    return;

                if (timeOut > 20)
                {
                    e.Cancel = true;
                    return;
                }
                else
                {
                    timeOut++;
                    System.Threading.Thread.Sleep(1000);
                }

            }
        }
        /// <summary>
        /// Delete removes each printer through WMI; an exception here ends DoWork and reaches the
        /// Completed handler as e.Error.
        /// </summary>
        private void deletePrinter(List<ManagementObject> driver)
        {
            for (int i = 0; i < driver.Count; i++)
            {
                driver[i].Delete();
            }
        }

        private void deleteDriverPackage()
        {
            // Names are compared case-sensitively with Equals, which is why one DLL is listed in
            // two spellings.
            string[] deleteFile =
            {
                "unidrvui.dll",
                "UNIDRVUI.DLL",
                "BEEPRT.dpd",
                "BEEPRT.gpd",
                "unidrv.DLL",
                "STDNAMES.GPD",
                "UNIRES.DLL",
                "BEEPRTUNI.dll",
                "BEEPRTUI.dll",
                "BEEPRTRES.dll",
                "BEEPRT.ini"
            };

            // Only this one driver folder is cleaned; if it is absent, the step is skipped.
            dirInfo_driverpack = new DirectoryInfo(@"C:\Windows\system32\spool\DRIVERS\x64\3");

            if (dirInfo_driverpack.Exists)
            {
                FileInfo[] FilePack = dirInfo_driverpack.GetFiles();

                for (int fi = 0; fi < FilePack.Length; fi++)
                {
                    for (int i = 0; i < deleteFile.Length; i++)
                    {
                        try
                        {
                            if (FilePack[fi].Name.Equals(deleteFile[i]))
                            {
                                // Clearing read-only lets Delete proceed on files marked that way;
                                // a failure is logged and the remaining files are still tried.
                                FilePack[fi].IsReadOnly = false;
                                FilePack[fi].Delete();
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine("driver packege delet error >> " + ex.Message);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Error and Cancelled both stop here with only a console message, so no install follows a
        /// failed removal.
        /// </summary>
        private void Bw_deleter_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            MainWindow.LoadingStackDown();
            if (MainWindow.LoadingStackCheck())
            {
                MainWindow.load.Visibility = Visibility.Hidden;
            }

            if (e.Error != null)
            {
                Console.WriteLine(e.Error.Message);
                return;
            }
            else
            {
                if (e.Cancelled)
                {
                    Console.WriteLine("드라이버 삭제에 실패하였습니다.");
                    return;
                }
                else
                {
                    // Any leftover process with this exact name is killed before setup starts;
                    // kill errors are swallowed as in the setup handler.
                    Process[] processes = Process.GetProcessesByName("_iu14D2N.tmp");

                    try
                    {
                        foreach (Process p in processes)
                        {
                            p.Kill();
                        }
                    }
                    catch
                    {
                    }

                    // Chains straight into the install. Counter trace: the deleter's count drops
                    // from 1 to 0 and the overlay hides, then this raises it back to 1 and shows
                    // it again for setup.
                    if (!bw_setup.IsBusy)
                    {
                        MainWindow.LoadingStackUp();
                        MainWindow.load.Visibility = Visibility.Visible;
                        bw_setup.RunWorkerAsync();
                    }
                }
            }
        }
        #endregion

        #region 드라이버 설정 => PP-480D 프린터 전용 설정
        /// <summary>
        /// Clears three queue attributes on the driverKey printer by feeding rundll32 commands to a
        /// hidden cmd. Closing standard input ends cmd after the last command, so WaitForExit
        /// returns. The calling thread is blocked until then.
        /// </summary>
        private void InitPP480D()
        {
            string[] cmds = new string[]
            {
                "rundll32 printui.dll,PrintUIEntry /Xs /n \"" + Dev.driverKey + "\" Attributes -EnableDevq",
                "rundll32 printui.dll,PrintUIEntry /Xs /n \"" + Dev.driverKey + "\" Attributes -DocompleteFirst",
                "rundll32 printui.dll,PrintUIEntry /Xs /n \"" + Dev.driverKey + "\" Attributes -KeepPrintedJobs"
            };

            Process p = new Process();

            ProcessStartInfo psInfo = new ProcessStartInfo();
            psInfo.FileName = "cmd.exe";
            psInfo.WorkingDirectory = "C:/Users/";
            psInfo.CreateNoWindow = true;
            psInfo.UseShellExecute = false;
            psInfo.RedirectStandardInput = true;
            psInfo.RedirectStandardOutput = true;
            psInfo.RedirectStandardError = true;

            p.StartInfo = psInfo;
            p.Start();

            p.StandardInput.Write(cmds[0] + Environment.NewLine);
            p.StandardInput.Write(cmds[1] + Environment.NewLine);
            p.StandardInput.Write(cmds[2] + Environment.NewLine);
            p.StandardInput.Close();
            p.WaitForExit();
            p.Close();
        }
        #endregion

        #region 프린팅 테스트
        private void Handle_PrintTest(object sender, RoutedEventArgs e)
        {
            // Exactly one matching printer is required. None means no driver, and two or more, for
            // example both an E and a BT queue, also stop the test.
            if (searchDriver().Count != 1)
            {
                MessageBox.Show("먼저 드라이버를 설치/재설치하세요.");
                return;
            }
            printTest();
        }
        private void printTest()
        {
            string printerName = Dev.Name;
            // Uses the printui test-page switch on the queue named after Dev.Name.
            string command = "rundll32 printui.dll,PrintUIEntry /k /n \"" + printerName + "\"";

            // Maps the E and D names to "PP-480 LABEL", the queue name that Dev.driverKey holds;
            // the BT name is kept as it is.
            command = command.Replace("480E", "480");
            command = command.Replace("480D", "480");

            // Same hidden cmd pattern as InitPP480D; called from a click handler, it blocks the UI
            // thread until cmd exits.
            Process p = new Process();

            ProcessStartInfo psInfo = new ProcessStartInfo();
            psInfo.FileName = "cmd.exe";
            psInfo.WorkingDirectory = "C:/Users/";
            psInfo.CreateNoWindow = true;
            psInfo.UseShellExecute = false;
            psInfo.RedirectStandardInput = true;
            psInfo.RedirectStandardOutput = true;
            psInfo.RedirectStandardError = true;

            p.StartInfo = psInfo;
            p.Start();

            p.StandardInput.Write(command + Environment.NewLine);
            p.StandardInput.Close();
            p.WaitForExit();
            p.Close();
        }
        #endregion

        public override void Off()
        {
            uc_Work.Visibility = Visibility.Hidden;
        }

        public override void On()
        {
            uc_Work.Visibility = Visibility.Visible;
        }

    }
}
