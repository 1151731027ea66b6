// Stand-in for Aspose.Words' enumerations (paid word-processing library, not served by any registry).
namespace Aspose.Words
{
    /// <summary>Format of a saved document. Both are written as OOXML (WordprocessingML), which Word opens under either name.</summary>
    public enum SaveFormat
    {
        Doc,
        Docx
    }

    /// <summary>How the browser is told to handle a document sent in the response.</summary>
    public enum SaveType
    {
        OpenInBrowser,
        OpenInApplication,
        OpenInWord
    }

    public enum LineStyle
    {
        None,
        Single
    }

    public enum ParagraphAlignment
    {
        Left,
        Center,
        Right,
        Justify
    }
}

namespace Aspose.Words.Tables
{
    public enum CellVerticalAlignment
    {
        Top,
        Center,
        Bottom
    }

    public enum CellMerge
    {
        None,
        First,
        Previous
    }
}
