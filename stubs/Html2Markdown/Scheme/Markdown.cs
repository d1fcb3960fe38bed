// Stands in for Html2Markdown.Scheme.Markdown of the Html2Markdown library (not served by NuGet):
// the default conversion scheme; ReverseMarkdown's defaults play its part in Converter.
namespace Html2Markdown.Scheme
{
    public class Markdown
    {
    }
}
