/*
 * Pairs a type string with a long size, both set by the constructor and changeable afterwards.
 */
namespace Client.Infrastructure
{
    public class TypeSizeMapping
    {
        public string Type { get; set; }
        public long Size { get; set; }

        public TypeSizeMapping(string type, long size)
        {
            Type = type;
            this.Size = size;
        }
    }
}
