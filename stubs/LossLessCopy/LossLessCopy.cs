// Stand-in for the lossless copy helper (a COM server, CT_LossLessCopy): copies media streams
// without re-encoding by running Debian's ffmpeg through the conversion stand-in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using ZALRELIN.Conversion;

namespace LossLessCopyDemo
{
    public interface ILossLessCopy
    {
        void SetCallback(IConversionCallback callback);

        void SetAudio(string file);

        void SetOutput(string file);

        void SetInput(string file);

        /// <summary>0: put the audio file's sound on the first input's video; 1: join the inputs one after another; else copy the audio file.</summary>
        void SetTaskKind(int kind);

        /// <summary>Starts the copy and returns at once; the callback reports progress (Result1) and success (Result2).</summary>
        void LossLessExecute();
    }

    public interface ComStatusReader
    {
        /// <summary>0 while the helper runs or has succeeded, 1 once it has failed.</summary>
        int GetTaskStatus();
    }

    public class LossLessCopyComClass : ILossLessCopy, ComStatusReader
    {
        private readonly List<string> inputs = new List<string>();
        private IConversionCallback callback;
        private string audio, output;
        private int kind;
        private volatile int status;

        public void SetCallback(IConversionCallback callback) => this.callback = callback;

        public void SetAudio(string file) => this.audio = file;

        public void SetOutput(string file) => this.output = file;

        public void SetInput(string file) => this.inputs.Add(file);

        public void SetTaskKind(int kind) => this.kind = kind;

        public int GetTaskStatus() => this.status;

        public void LossLessExecute()
        {
            new Thread(this.Run) { IsBackground = true }.Start();
        }

        private void Run()
        {
            string list = null;
            string args;
            if (this.kind == 0 && this.inputs.Count > 0)
            {
                args = string.Format("-hide_banner -nostdin -y -i \"{0}\" -i \"{1}\" -map 0:v -map 1:a -c copy -shortest \"{2}\"", this.inputs[0], this.audio, this.output);
            }
            else if (this.kind == 1 && this.inputs.Count > 0)
            {
                list = Path.GetTempFileName();
                File.WriteAllLines(list, this.inputs.ConvertAll(f => "file '" + f.Replace("'", "'\\''") + "'"));
                args = string.Format("-hide_banner -nostdin -y -f concat -safe 0 -i \"{0}\" -c copy \"{1}\"", list, this.output);
            }
            else
            {
                args = string.Format("-hide_banner -nostdin -y -i \"{0}\" -c copy \"{1}\"", this.audio, this.output);
            }
            this.callback?.OnCompleted(ComResult.Result0, this.output);
            int code = FFmpeg.Run(args, null, p => this.callback?.OnCompleted(ComResult.Result1, p.ToString(CultureInfo.InvariantCulture)));
            if (list != null)
            {
                File.Delete(list);
            }
            if (code == 0 && File.Exists(this.output))
            {
                this.callback?.OnCompleted(ComResult.Result2, this.output);
            }
            else
            {
                this.status = 1;
            }
        }
    }
}
