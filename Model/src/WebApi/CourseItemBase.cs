/*
 * Forms an inheritance chain of JSON models: id, then order, then title.
 */
using Newtonsoft.Json;

namespace Model.WebApi
{
    public class IdItem
    {
        [JsonProperty(PropertyName="id")]
        public string Id { get; set; }
    }

    public class ItemBase : IdItem
    {
        [JsonProperty(PropertyName="order")]
        public int Order { get; set; }
    }

    /// <summary>
    /// Inherits Id and Order, so it serializes all three fields.
    /// </summary>
    public class CourseItemBase : ItemBase
    {
        [JsonProperty(PropertyName="title")]
        public string Title { get; set; }
    }
}
