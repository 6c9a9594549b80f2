// Stand-in for the cn.Eric.Json library: JsonData and JsonMapper as the scripts call them, handing
// on to the LitJson package.
namespace cn.Eric.Json
{
    public class JsonData
    {
        private readonly LitJson.JsonData data;

        public JsonData() : this(new LitJson.JsonData())
        {
        }

        internal JsonData(LitJson.JsonData data)
        {
            this.data = data;
        }

        public JsonData this[string key]
        {
            get { return new JsonData(data[key]); }
            set { data[key] = value.data; }
        }

        public static implicit operator JsonData(string value) { return new JsonData(new LitJson.JsonData(value)); }
        public static implicit operator JsonData(int value) { return new JsonData(new LitJson.JsonData(value)); }
        public static implicit operator JsonData(bool value) { return new JsonData(new LitJson.JsonData(value)); }

        public string ToJson()
        {
            return data.ToJson();
        }

        public override string ToString()
        {
            return data.ToString();
        }
    }

    public class JsonMapper
    {
        public static JsonData ToObject(string json)
        {
            return new JsonData(LitJson.JsonMapper.ToObject(json));
        }
    }
}
