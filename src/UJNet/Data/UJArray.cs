using LitJson;

namespace UJNet.Data
{
    /// <summary>
    /// A list of values in a net layer message, read from a JSON array.
    /// </summary>
    public class UJArray
    {
        private JsonData data;

        internal UJArray(JsonData data)
        {
            this.data = data;
        }

        public int Size()
        {
            return data.Count;
        }

        public UJObject GetUJObject(int index)
        {
            return UJObject.From(data[index]);
        }
    }
}
