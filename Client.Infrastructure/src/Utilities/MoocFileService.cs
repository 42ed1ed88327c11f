/*
 * Uploads local files to the remote file service with progress reporting, asks the service to
 * process a file it already holds, cancels uploads and deletes server-side temporary files; it
 * also searches the WPF visual tree. Each upload method cancels the CancellationTokenSource left
 * by the previous upload and installs a new one. After the blocking service call, it checks
 * whether its own source was cancelled in the meantime and throws TransferUndoneException with
 * Canceled. If the service instead reports M00_Succeeded as false, it throws with Failed. Failures
 * are logged through LogCls before they are rethrown or swallowed, and every call builds a new
 * service client.
 */
using System;
using Client.Infrastructure.MoocFileServiceReference;
using Client.Infrastructure.Exceptions;
using System.IO;
using System.Threading;
using PublishLogger;
namespace Client.Infrastructure.Utilities
{
    public class FileTransferUtilities
    {
        /// <summary>
        /// The request-processing upload creates an empty temporary file in this local folder, and
        /// on error it deletes the whole folder.
        /// </summary>
        public static string tempFilePath = @"C:\TestTemporaryFile\";
        public const string Bucketid = "101";
        /// <summary>
        /// All three UploadFile overloads share this source, so starting any upload marks the one
        /// before it as cancelled.
        /// </summary>
        public static CancellationTokenSource CancellationTs { set; get; }
        /// <summary>
        /// 上传文件（并显示进度）
        /// </summary>
        public static CloudProcessInfo UploadFile(string filePath, Action<double> setProgressDelegate)
        {
            // The earlier upload does not stop at once: it only sees this cancellation after its
            // own service call has returned.
            if (CancellationTs != null)
            {
                CancellationTs.Cancel();
                CancellationTs = new CancellationTokenSource();
            }
            else
            {
                CancellationTs = new CancellationTokenSource();
            }
            // The local copy lets this call keep checking its own source even after a later upload
            // has replaced the static property.
            var cancellationTs = CancellationTs;

            var fileInfo = new FileInfo(filePath);
            using (var inputStream = new StreamWithProgress(new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read)))
            {
                
                inputStream.ProgressChanged += (s, e) =>
                {
                    // Progress is reported as a fraction, for example 512 of 2048 bytes gives
                    // 0.25.
                    setProgressDelegate.Invoke((double)e.BytesRead / (double)e.Length);
                };
                MoocFileServiceReference.IMoocFileService moocService = new MoocFileServiceReference.MoocFileServiceClient();

                var result = moocService.UploadAndBackUp(new MoocFileServiceReference.SakaiRegisterInfo(fileInfo.Name, fileInfo.Length, Bucketid, inputStream));
                // Cancellation is checked only after the server has answered, so a superseded
                // upload still completes and its result is thrown away.
                if (cancellationTs.IsCancellationRequested)
                {
                    throw new TransferUndoneException { Reason = UndoneReasonEnum.Canceled };
                }
                if (!result.M00_Succeeded)
                {
                    throw new TransferUndoneException { Reason = UndoneReasonEnum.Failed };
                }
                return result;
            }
        }

        /// <summary>
        /// The flow matches the progress overload, but every failure carries the server response in
        /// Result and is logged before it propagates.
        /// </summary>
        public static CloudProcessInfo UploadFile(string filePath, Action<string, double> setPersentDelege)
        {
            if (CancellationTs != null)
            {
                CancellationTs.Cancel();
                CancellationTs = new CancellationTokenSource();
            }
            else
            {
                CancellationTs = new CancellationTokenSource();
            }
            var cancellationTs = CancellationTs;
            var fileInfo = new FileInfo(filePath);
            MoocFileServiceReference.CloudProcessInfo responseInfo = new MoocFileServiceReference.CloudProcessInfo();
            using (var inputStream = new StreamWithProgress(new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read)))
            {
                try
                {
                    MoocFileServiceReference.IMoocFileService moocService = new MoocFileServiceReference.MoocFileServiceClient();

                    responseInfo = moocService.UploadAndBackUp(new MoocFileServiceReference.SakaiRegisterInfo(fileInfo.Name, fileInfo.Length, Bucketid, inputStream));
                    if (cancellationTs.IsCancellationRequested)
                    {
                        throw new TransferUndoneException { Reason = UndoneReasonEnum.Canceled, Result = responseInfo };
                    }
                    if (responseInfo.M00_Succeeded)
                    {
                        return responseInfo;
                    }
                }
                catch (Exception ex)
                {
                    LogCls.WriteLog(LogCls.LogPath, "Client.Infrastructure.Utilities.FileTransferUtilities.UploadFile__________" + ex.Message.ToString());
                    // The TransferUndoneException thrown for cancellation inside the try is also
                    // caught here, so it is logged as well before being rethrown.
                    throw (ex);
                }
                // Execution reaches here only when the call was not cancelled and the server
                // returned M00_Succeeded false.
                throw new TransferUndoneException { Reason = UndoneReasonEnum.Failed, Result = responseInfo };
            }
        }


        /// <summary>
        /// 取消上传文件
        /// </summary>
        /// <param name="fileName">要取消文件名称</param>
        public static void ConcelUploadFile(string fileName)
        {
            try
            {
                // Any error is logged and swallowed, so the caller never learns that a cancel
                // request failed.
                var moocService = new MoocFileServiceReference.MoocFileServiceClient();
                moocService.ConcelUpLoad(fileName);
            }
            catch (Exception ex)
            {
                LogCls.WriteLog(LogCls.LogPath, "Client.Infrastructure.Utilities.FileTransferUtilities.ConcelUploadFile__________" + ex.Message.ToString());
            }
        }

        /// <summary>
        /// 通知服务端处理已上传的文件
        /// </summary>
        public static CloudProcessInfo UploadFile(string fileName)
        {
            if (CancellationTs != null)
            {
                CancellationTs.Cancel();
                CancellationTs = new CancellationTokenSource();
            }
            else
            {
                CancellationTs = new CancellationTokenSource();
            }
            var cancellationTs = CancellationTs;

            // The service receives an empty temporary file as its stream, with length 0, so
            // fileName alone identifies the file to process.
            var responseInfo = new MoocFileServiceReference.CloudProcessInfo();
            FileStream fsTeam = null;
            try
            {
                //定义一个文件流，并将文件信息放入临时文件夹
                MoocFileServiceReference.IMoocFileService moocService = new MoocFileServiceReference.MoocFileServiceClient();
                if (!Directory.Exists(FileTransferUtilities.tempFilePath))
                {
                    Directory.CreateDirectory(FileTransferUtilities.tempFilePath);
                }
                // The name is the time to the second followed by unpadded milliseconds. Because
                // the file is opened with OpenOrCreate, two calls producing the same name reuse
                // the same file instead of failing.
                string timeStamp = System.DateTime.Now.ToString("yyyyMMddHHmmss") + System.DateTime.Now.Millisecond.ToString();
                string tempFileName = FileTransferUtilities.tempFilePath + timeStamp + ".txt";
                fsTeam = new FileStream(tempFileName, FileMode.OpenOrCreate);
                var inputStream = new StreamWithProgress(fsTeam);


                //向服务端发出请求，并发送临时文件流
                responseInfo = moocService.DealAfterUpload(new MoocFileServiceReference.SakaiRegisterInfo(fileName, 0, Bucketid, inputStream));


                //销毁临时文件流
                fsTeam.Dispose();


                //删除临时文件夹中的文件
                FileInfo _file = new FileInfo(tempFileName);
                // On this path the temporary file is removed only when the service call returns
                // normally; the catch block handles errors.
                _file.Delete();


                // Cancellation is checked after the temporary file has been cleaned up, so no file
                // is left behind when a later upload supersedes this one.
                if (cancellationTs.IsCancellationRequested)
                {
                    throw new TransferUndoneException { Reason = UndoneReasonEnum.Canceled };
                }
            
                if (responseInfo.M00_Succeeded)
                {
                    return responseInfo;
                }
            }
            catch (Exception e)
            {
                // On any error the temporary file is closed and the entire temporary folder is
                // removed before the exception is rethrown.
                if (fsTeam != null) fsTeam.Dispose();
                // This removes the entire temporary folder, including files that other calls in
                // progress may still be using.
                DeleteDirectory(FileTransferUtilities.tempFilePath);
                LogCls.WriteLog(LogCls.LogPath, "Client.Infrastructure.Utilities.FileTransferUtilities.UploadFile__________" + e.Message.ToString());
                throw (e);
            }

            // Execution reaches here only when the call was not cancelled and the server returned
            // M00_Succeeded false.
            throw new TransferUndoneException { Reason = UndoneReasonEnum.Failed, Result = responseInfo };
        }


        /// <summary>
        /// 删除文件夹（并删除其下所以文件）
        /// </summary>
        /// <param name="path">文件夹路径</param>
        public static void DeleteDirectory(string path)
        {
            try
            {
                DirectoryInfo directory = new DirectoryInfo(path);
                if (directory.Exists)
                {
                    // Subfolders are deleted first, each recursively, and then the folder itself.
                    // Any IO failure is swallowed, so whatever could not be deleted stays in
                    // place.
                    DirectoryInfo[] directoryInfoArry = directory.GetDirectories();
                    foreach (DirectoryInfo directoryInfo in directoryInfoArry)
                    {
                        directoryInfo.Delete(true);
                    }
                    directory.Delete(true);
                }
            }
            catch
            { }  
        }

        /// <summary>
        /// Asks the server to delete the named temporary file and returns its answer. If the call
        /// throws, the error is logged and false is returned.
        /// </summary>
        public static Boolean DeleteTempFile(string tempFile)
        {
            try
            {
                var moocService = new MoocFileServiceReference.MoocFileServiceClient();
                return moocService.DeleteTempFil(tempFile);
            }
            catch (Exception ex)
            {
                LogCls.WriteLog(LogCls.LogPath, "Client.Infrastructure.Utilities.FileTransferUtilities.DeleteTempFile__________" + ex.Message.ToString());
                return false;
            }
        }
    }


    public class GetChild
    {


        /// <summary>
        /// 查找控件的子控件
        /// </summary>
        public static T GetVisualChild<T>(System.Windows.Media.Visual parent) where T : System.Windows.Media.Visual
        {
            // The search is depth-first: it returns the first descendant of type T in child order,
            // or null when there is none.
            T child = null;
            int numVisuals = System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                System.Windows.Media.Visual v = (System.Windows.Media.Visual)System.Windows.Media.VisualTreeHelper.GetChild(parent, i);
                // A matching child is returned without searching below it; otherwise its subtree
                // is searched before its later siblings. For example, with children [Border
                // containing a TextBox, TextBox], a search for TextBox finds the one inside the
                // Border.
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }
    }
}
