using System.IO;
using System.Text;

namespace ObleTra.Common
{
    /// <summary>
    /// One file of a multipart upload that HttpUploadClient.Execute sends: the address, the form
    /// field the file goes under, its name, its content and the text encoding of the form parts.
    /// </summary>
    public class UploadParameterType
    {
        public string Url { get; set; }

        public string FileNameKey { get; set; } = "file";

        public string FileNameValue { get; set; }

        public Stream UploadStream { get; set; }

        public Encoding Encoding { get; set; } = Encoding.UTF8;
    }
}
