/*
 * Execute optionally converts the source first, replacing srcFile with the converted output. It
 * then copies the file, either as a stream or with File.Copy. DestFileName is worked out from the
 * current srcFile, so after a conversion the destination is named after the converted file. Both
 * copy paths delete a partial destination file when they fail.
 */
using System;
using System.IO;

using ZALRELIN.Common;
using ZALRELIN.Conversion;

namespace NewTunesGo.CarPlaylistMgr
{
    /// <summary>
    /// Copies one music file into a destination folder on the car storage, optionally converting it
    /// first (to MP3 unless Codec says otherwise). The destination file keeps the source file name.
    /// </summary>
    public class TransferItem : BackgroundTask
    {
        string srcFile;
        string destPath;
        bool useStream;
        bool needConvert;

        /// <summary>The type converted to, a CodecNames tag: "MP3 ", "AAC " (M4A) or "PCM " (WAV).</summary>
        public string Codec = "MP3 ";

        public TransferItem(string srcMusicFile, string destPath, bool needConvert, bool useStream = true)
        {
            this.srcFile = srcMusicFile;
            this.destPath = destPath;
            this.useStream = useStream;
            this.needConvert = needConvert;
        }

        protected override bool Execute(object executor)
        {
            string resultFile = string.Empty;
            if (needConvert)
            {
                // A failed conversion ends the task with false, and nothing is copied.
                if (!Convert(out resultFile))
                {
                    Logger.b(string.Concat("CarPlaylist TransferItem Convert Fail =", resultFile), ZALRELIN.Common.LogLevel.Error);
                    return false;
                }
                // From here on, DestFileName and the copy use the converted file.
                srcFile = resultFile;
            }

            if (useStream)
            {
                return CopyUseStream();
            }

            return CopyFile();

        }


        /// <summary>
        /// Target: Codec, 44100 Hz, stereo, 128000 bit/s. Returns false when the source is
        /// missing, the task fails, or no output file exists afterwards.
        /// </summary>
        bool Convert(out string outFile)
        {
            outFile = string.Empty;
            try
            {
                if (File.Exists(srcFile))
                {
                    ConversionOptions para = new AudioConverterOptions();
                    para.a().a(CodecNames.e(Codec));
                    para.a().e(44100);
                    para.a().f(2);
                    para.a().d(128000);
                    para.a().c(CodecNames.e(Codec));
                    para.a(((AppPaths)AppServices.a).m().a());
                    para.TempDir = ConvertTempDir;
                    ConversionTaskItem task = new ConversionTaskItem(srcFile, para);
                    // outFile is read from the task only when this call returns true, and success
                    // also requires that file to exist.
                    if (task.c(-1))
                    {
                        outFile = task.q();
                        if (File.Exists(outFile))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.a(e);
            }

            return false;
        }

        private string ConvertTempDir
        {
            get
            {
                // The cache directory is created on every read if it is missing.
                string path = AppUtil.UserCacheDirectory();
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        bool CopyFile()
        {
            bool result = false;
            try
            {
                if (File.Exists(srcFile))
                {
                    // This File.Copy overload does not overwrite, so an existing destination
                    // throws and result stays false.
                    File.Copy(srcFile, DestFileName);
                }
                result = true;
            }
            catch (Exception e)
            {
                Logger.a(e);
            }
            if (!result)
            {
                if (File.Exists(DestFileName))
                    TryDeleteFile(DestFileName);
            }
            return result;
        }

        bool CopyUseStream()
        {
            bool retVal = false;
            try
            {
                if (!File.Exists(srcFile))
                    return false;

                ContentSource file = new FileMediaSource(srcFile);
                using (Stream dataStream = file.OpenFile(FileOptions.SequentialScan))
                {
                    // Starts from the provider's length. For a seekable stream this is replaced by
                    // the bytes left from the current position. Otherwise Length is tried, and the
                    // provider value is kept if that throws.
                    long dataLength = ((IMediaLengthProvider)file).Length;
                    if (dataStream.CanSeek)
                    {
                        dataLength = dataStream.Length - dataStream.Position;
                    }
                    else
                    {
                        try
                        {
                            dataLength = dataStream.Length;
                        }
                        catch (Exception e)
                        {
                            Logger.b("Get Stream Length Error: ", e);
                        }
                    }
                    // OpenOrCreate does not truncate, so SetLength sizes an existing file to the
                    // source length before copying. Example: a 5,000,000-byte source sets the file
                    // to 5,000,000 bytes.
                    using (FileStream outputStream = new FileStream(DestFileName, FileMode.OpenOrCreate))
                    {
                        if (dataLength > 0)
                        {
                            outputStream.SetLength(dataLength);
                        }

                        // The copy result, passed through UpdateProgress, becomes the return
                        // value.
                        retVal = base.UpdateProgress(StreamCopier.SmartCopy(dataStream, outputStream, 65536), 1);
                        ReportProgress(100);
                    }
                }
            }
            catch (Exception e)
            {
                // Exception details are recorded only when cl() returns false.
                if (!this.cl())
                {
                    base.Exception = e;
                    base.UpdateStatus(e.Message);
                    Logger.b("[CarPlaylist] " + this.i(), ZALRELIN.Common.LogLevel.Warn);
                }
            }
            if (!retVal)
            {
                if (File.Exists(DestFileName))
                    TryDeleteFile(DestFileName);
            }
            return retVal;
        }
        //尝试3次重复删除文件
        void TryDeleteFile(string filePath)
        {
            // Makes up to three attempts, 100 ms apart, ignores delete errors and stops early once
            // the file is gone.
            int nTry = 0;
            while (File.Exists(filePath) && nTry < 3)
            {
                try
                {
                    File.Delete(filePath);
                }
                catch
                {
                }
                ++nTry;
                System.Threading.Thread.Sleep(100);
            }
        }


        public string DestFileName
        {
            // Example: destPath "E:\Mix" and srcFile "C:\Music\a.flac" give "E:\Mix\a.flac".
            get { return Path.Combine(destPath, Path.GetFileName(srcFile)); }
        }
    }

}
