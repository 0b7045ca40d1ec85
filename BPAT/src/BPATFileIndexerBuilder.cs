/*
 * Builds a file-list part from a FileIndexerInfo and copies its tag. When the info names a wrapper
 * token, it nests the part inside a wrapper part whose empty-reporting flag comes from the info.
 */
namespace BPAT
{
  static class BPATFileIndexerBuilder
    {
    internal static BPATHtmlPart BuildPart(FileIndexerInfo info)
      {
      BPATHtmlPart answer = null;

      BPATHtmlPart part = new BPATFileListPart(info.Token, info.Template, info.Depth);
      part.Tag = info.Tag;
      answer = part;

      if (info.IsWrapped)
        {
        BPATWrapHtmlPart wrapper = new BPATWrapHtmlPart(info.WrapperToken, info.WrapperTemplate, part);
        wrapper.Tag = info.Tag;
        wrapper.ReportEmpty = info.WrapperReportEmpty;
        answer = wrapper;
        }

      return answer;
      }      
    } // BPATFileIndexerBuilder
}
