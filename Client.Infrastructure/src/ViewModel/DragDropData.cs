/*
 * Wraps a dragged object together with a DragDropType tag, and turns the pair into JSON text with
 * Json.NET so it can travel between drag source and drop target. DragDropData itself declares no
 * members.
 */
using System.Runtime.Serialization.Json;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Client.Infrastructure.ViewModel
{
    public class DragDropData
    {
    }

    public class DragDropContainer
    {
        /// <summary>
        /// 拖动数据类型
        /// </summary>
        public DragDropType DragDropDataType { get; set; }

        /// <summary>
        /// 拖动的数据
        /// </summary>
        public object Data { get; set; }

        /// <summary>
        /// 数据变成文本 在拖动间传递
        /// </summary>
        /// <returns></returns>
        public string ToText()
        {
            // The whole container is written, both the type tag and Data.
            return JsonConvert.SerializeObject(this);
        }

        public DragDropContainer()
        {
        }

        public DragDropContainer(object data, DragDropType type)
            : this()
        {
            Data = data;
            DragDropDataType = type;
        }
    }
}
