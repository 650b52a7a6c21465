/*
 * Runs one lossless copy job as a background task by driving a COM object of type
 * LossLessCopyComClass and blocking until the job ends. Execute checks the package, and then
 * StartCLossLessManager waits for any leftover "CT_LossLessCopy" process to exit. It then drops
 * any old COM object, creates and configures a new one, and waits in StartConvertMedia.
 * ConversionCallback carries remote events back into this instance. The events store prompt text,
 * report progress, or set isSuccess and signal convertDoneEvent, which the waiting thread shares
 * with the callback and SignalDone.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Threading;
using ZALRELIN.Conversion;

namespace LossLessCopyDemo
{
    public class LossLessConversionTaskItem : BackgroundTask
    {
        #region Private fields

        private int TaskKind;

        private string audioFile;
        private string videoFile;
        private string outPutFile;
        /// <summary>
        /// The first constructor fills this with just the video file. Each entry is passed to
        /// SetInput in list order, and a null list is skipped.
        /// </summary>
        private List<string> inputFiles;
        private ILossLessCopy remoteLossLessCopy;
        /// <summary>
        /// Only OnConvertCompleted(true) sets this to true, so a timeout, SignalDone or dead remote
        /// object all leave the run reported as failed.
        /// </summary>
        private bool isSuccess = false;
        /// <summary>
        /// This is non-null only while StartConvertMedia is waiting, so Set calls from SignalDone
        /// or the callback are skipped at any other time.
        /// </summary>
        private AutoResetEvent convertDoneEvent;
        private string tempFileName;
        #endregion

        public LossLessConversionTaskItem(int taskKind, string strAudioFile, string videoFile, string strOutputFile)
        {
            this.TaskKind = taskKind;
            this.audioFile = strAudioFile;
            this.videoFile = videoFile;
            this.inputFiles = new List<string> { videoFile };
            this.outPutFile = strOutputFile;
        }

        /// <summary>
        /// This constructor leaves audioFile and videoFile null, and CreateLossLessProcess passes
        /// that null audioFile to SetAudio as is.
        /// </summary>
        public LossLessConversionTaskItem(int taskKind, List<string> intputFiles, string strOutputFile)
        {
            this.TaskKind = taskKind;
            this.inputFiles = intputFiles;
            this.outPutFile = strOutputFile;
        }

        /// <summary>
        /// The remote object is released here whatever the outcome, so that a cancelled or failed
        /// run leaves no helper process behind for the next one to wait for.
        /// </summary>
        protected override void Cleanup(bool fSucceeded)
        {
            this.Reset();

            base.Cleanup(fSucceeded);
        }

        /// <summary>
        /// Setting the event ends the 10-second wait loop early, and isSuccess keeps whatever value
        /// it had.
        /// </summary>
        public override void SignalDone()
        {
            if (convertDoneEvent != null)
            {
                convertDoneEvent.Set();
            }

            base.SignalDone();
        }

        /// <summary>
        /// The field is cleared before the release calls, so a second Reset finds null and does
        /// nothing. Any exception is swallowed, so Cleanup always reaches base.Cleanup.
        /// </summary>
        private void Reset()
        {
            if (this.remoteLossLessCopy != null)
            {
                ILossLessCopy altemp = this.remoteLossLessCopy;
                this.remoteLossLessCopy = null;
                try
                {
                    altemp.SetCallback(null);             
                    ObjectReleaser.a(altemp);
                    Marshal.FinalReleaseComObject(altemp);
                }
                catch (Exception)
                {

                }
            }
        }
        private bool IsExistCLossLessProcess()
        {
            Process[] processes = Process.GetProcessesByName("CT_LossLessCopy");
            return processes == null ? false : processes.Length > 0;
        }
        private void ReleaseLastCLossLessProcess()
        {
            Process[] processes = Process.GetProcessesByName("CT_LossLessCopy");
            if (processes != null && processes.Length > 0)
            {
                foreach (Process p in processes)
                {
                    p.Kill();
                }
            }
        }

        /// <summary>
        /// Polls once a second up to 30 times, about 30 seconds in all. If a process exits after 5
        /// checks, the result is false and the run goes on. If one is still there after 30 checks,
        /// every matching process is killed and true is returned, which the caller treats as
        /// failure.
        /// </summary>
        private bool WaitForTheUnReleasedProcess()
        {
            bool result = IsExistCLossLessProcess();
            int curCount = 0;
            while (result == true)
            {
                if (curCount >= 30)
                {
                    break;
                }
                Thread.Sleep(1000);
                curCount++;
                result = IsExistCLossLessProcess();
            }

            if (result == true)
            {
                ReleaseLastCLossLessProcess();
            }
            return result;
        }

        /// <summary>
        /// The callback is attached here, before StartConvertMedia calls LossLessExecute, so
        /// progress and completion events have a receiver.
        /// </summary>
        private void CreateLossLessProcess()
        {
            remoteLossLessCopy = (ILossLessCopy)new LossLessCopyComClass();
            remoteLossLessCopy.SetCallback(new ConversionCallback(this));
            remoteLossLessCopy.SetAudio(audioFile);
            remoteLossLessCopy.SetOutput(outPutFile);
            if (inputFiles != null)
            {
                foreach (var item in inputFiles)
                {
                    remoteLossLessCopy.SetInput(item);
                }
            }
            remoteLossLessCopy.SetTaskKind(TaskKind);
        }

        /// <summary>
        /// The object counts as alive only when its status reads 0. A COMException or an object
        /// that does not implement ComStatusReader counts as dead.
        /// </summary>
        private bool RemotObjectIsAlived()
        {
            bool isAlived = false;
            try
            {
                ComStatusReader iConvert = this.remoteLossLessCopy as ComStatusReader;
                if (iConvert != null)
                {
                    isAlived = iConvert.GetTaskStatus() == 0;
                }
            }
            catch (COMException)
            {

            }
            return isAlived;
        }

        /// <summary>
        /// Waits in 10-second slices and checks liveness after each timeout. For example, a
        /// 25-second job gets two liveness checks and then returns on the third wait.
        /// </summary>
        private bool StartConvertMedia()
        {
            // The event is created before LossLessExecute so that a completion arriving during
            // that call finds a non-null event to set.
            convertDoneEvent = new AutoResetEvent(false);
            remoteLossLessCopy.LossLessExecute();
            while (true)
            {
                if (convertDoneEvent.WaitOne(10000, false))
                {
                    break;
                }
                if (!RemotObjectIsAlived())
                {
                    MarkFailed();
                    convertDoneEvent.Set();
                    break;
                }
            }

            // Closing and nulling the event makes any later SignalDone or OnConvertCompleted skip
            // it.
            AutoResetEvent autoEvent = convertDoneEvent;
            if (autoEvent != null)
            {
                autoEvent.Close();
                convertDoneEvent = null;
            }
            // Depending on cl(), the remote object is either kept with only its callback detached,
            // or fully released through Reset.
            if (cl())
            {
                remoteLossLessCopy.SetCallback(null);
            }
            else
            {
                Reset(); 
            }
            return isSuccess;
        }

        private bool StartCLossLessManager()
        {
            bool succeeded = false;
            try
            {
                if (WaitForTheUnReleasedProcess() == true)
                {
                    MarkFailed();
                    return succeeded;
                }

                // Drops any object left over from an earlier run before a fresh one is created.
                Reset();

                CreateLossLessProcess();

                succeeded = StartConvertMedia();
            }
            catch (Exception e)
            {
                Logger.a(e);
                MarkFailed();
            }
            return succeeded;
        }

        /// <summary>
        /// When the package check fails, this returns false without starting any remote work.
        /// </summary>
        protected override bool Execute(object param)
        {
            if (!EnvironmentCheck.EnsureLossLessCopyPackageReady())
            {
                return false;
            }
            return StartCLossLessManager();
        }

        public void MarkFailed()
        {
            this.isSuccess = false;
        }

        private void OnConvertCompleted(bool bRet)
        {
            isSuccess = bRet;
            AutoResetEvent autoEvent = convertDoneEvent;
            if (autoEvent != null)
            {
                autoEvent.Set();
            }
        }

        private void OnPromptInfo(string info)
        {
            tempFileName = info;
        }

        public string TempFileName
        {
            get
            {
                return tempFileName;
            }
            set
            {
                tempFileName = value;
            }
        }


        #region nested type ConversionCallback

        /// <summary>
        /// Maps ComResult values onto the owner: Result0 becomes the temp file name, Result1
        /// becomes progress, and Result2 becomes success. Any other value is ignored, and no path
        /// reports completion as false.
        /// </summary>
        class ConversionCallback : IConversionCallback
        {
            LossLessConversionTaskItem lossLessConversionTaskItem;
            public ConversionCallback(LossLessConversionTaskItem lossLessConversionTaskItem)
            {
                this.lossLessConversionTaskItem = lossLessConversionTaskItem;
            }

            public void OnCompleted(ComResult msg, string info)
            {
                switch (msg)
                {
                    case ComResult.Result0:
                        this.lossLessConversionTaskItem.OnPromptInfo(info);
                        break;
                    case ComResult.Result1:
                        int iProgress = 0;
                        // A non-numeric info, such as "abc", makes TryParse leave iProgress at 0.
                        int.TryParse(info, out iProgress);
                        ConversionProgressArgs p = new ConversionProgressArgs(iProgress, null);
                        ((TaskControl)lossLessConversionTaskItem).OnProgress(p);
                        break;
                    case ComResult.Result2:
                        this.lossLessConversionTaskItem.OnConvertCompleted(true);
                        break;
                }
            }


        }
        #endregion
    }
}
