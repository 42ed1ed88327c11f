/*
 * Maps an XML reply through XmlSerializer attributes: a forcetv element holding one result
 * element, whose attributes carry the outcome flag, the start time and duration of a scheduled
 * task, and an error reason.
 */
using System.Xml.Serialization;

namespace Client.Infrastructure.ServiceInterface
{
    [XmlType("forcetv")]
    public class PpInfo
    {
        [XmlElement("result")]
        public ResultBody Result { get; set; }
    }

    [XmlType("result")]
    public class ResultBody
    {
        /// <summary>
        /// 1:成功  0:失败
        /// </summary>
        [XmlAttribute("ret")]
        public string Ret { get; set; }

        /// <summary>
        /// 定时任务开始时间
        /// </summary>
        [XmlAttribute("op_clock_start")]
        public string ClockStart { get; set; }

        /// <summary>
        /// 定时任务耗时
        /// </summary>
        [XmlAttribute("op_clock_used")]
        public string ClockUsed { get; set; }

        /// <summary>
        /// 错误消息
        /// </summary>
        [XmlAttribute("reason")]
        public string Reason { get; set; }
    }
}
