namespace ObleTra.Common
{
  /// <summary>
  /// Carries one request's JSON body, message id and upload record together.
  /// </summary>
  public   class HttpRequestParam
    {
        public string jsonParam;

        public string msgId;

        public GarviTro.web_sjscjl jlModel;


    }
}
