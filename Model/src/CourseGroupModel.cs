/*
 * Holds the attach_username parameter for a course group API call, under the same name in JSON and
 * XML.
 */
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Model
{
    /// <summary>
    /// CourseGroup API接口参数Model
    /// </summary>
    public class CourseGroupModel
    {
        [JsonProperty(PropertyName = "attach_username")]
        [XmlElement(ElementName = "attach_username")]
        public string AttachUsername { get; set; }
    }
}
