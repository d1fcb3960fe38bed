// Stands in for Html2Markdown.Converter of the Html2Markdown library (not served by NuGet).
// The HTML to Markdown work is handed on to the served ReverseMarkdown package.
namespace Html2Markdown
{
    public class Converter
    {
        private readonly ReverseMarkdown.Converter converter = new ReverseMarkdown.Converter();

        public string Convert(string html)
        {
            return converter.Convert(html);
        }
    }
}
