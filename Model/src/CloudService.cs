/*
 * Defines the WCF message contracts for a streamed file upload and its reply. CloudFileUploadInfo
 * sends the file name, length and bucket id as SOAP headers, and the file content as its only body
 * member, a Stream. CloudReturnInfo carries the success flag, resource URL and error message
 * entirely in headers. With the stream as the sole body, all metadata has to travel in headers.
 * MustUnderstand requires the receiver to process each header or reject the message.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Model
{
    /// <summary>
    /// 调用云端发送过去的信息
    /// </summary>
    [MessageContract]
    public class CloudFileUploadInfo
    {
        /// <summary>
        /// 文件名称
        /// </summary>
        [MessageHeader(MustUnderstand = true)]
        public String M01_FileName;

        /// <summary>
        /// 文件长度
        /// </summary>
        [MessageHeader(MustUnderstand = true)]
        public long M02_FileLength;

        /// <summary>
        /// 文件BUCKETID
        /// </summary>
        [MessageHeader(MustUnderstand = true)]
        public String M03_BucketId;

        /// <summary>
        /// 文件其流对象
        /// </summary>
        [MessageBodyMember(Order = 1)]
        public System.IO.Stream FileStream;

        /// <summary>
        /// Gives a short text form for logging, such as "FileName:a.txt|FileLength:42".
        /// </summary>
        public override string ToString()
        {
            // Leaves out the bucket id and the stream, so calling it never touches FileStream.
            return "FileName:" + M01_FileName + "|FileLength:" + M02_FileLength;
        }
    }

    /// <summary>
    /// 调用本服务返回的信息
    /// </summary>
    [MessageContract]
    public class CloudReturnInfo
    {
        /// <summary>
        /// 是否操作成功
        /// </summary>
        [MessageHeader(MustUnderstand = true)]
        public Boolean M00_Succeeded;
        
        /// <summary>
        /// 返回的资源地址
        /// </summary>
        [MessageHeader(MustUnderstand = true)]
        public String M01_ResourceUrl;

        /// <summary>
        /// 错误信息
        /// </summary>
        [MessageHeader(MustUnderstand = true)]
        public String M02_ErrorMessage;
    }
}
