using System;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace FenveRia.ViewModels.SensorManagementDisplay
{
    /// <summary>
    /// Page event of the sensor monitoring report: a footer of two columns on every page, the
    /// time the report was printed on the left and the page number on the right.
    /// </summary>
    public class TwoColumnHeaderFooter : PdfPageEventHelper
    {
        private string printTime = DateTime.Now.ToString();

        public override void OnEndPage(PdfWriter writer, Document document)
        {
            Font footerFont = new Font(Font.HELVETICA, 8, Font.NORMAL);
            float y = document.BottomMargin / 2;
            ColumnText.ShowTextAligned(writer.DirectContent, Element.ALIGN_LEFT, new Phrase(printTime, footerFont), document.LeftMargin, y, 0);
            ColumnText.ShowTextAligned(writer.DirectContent, Element.ALIGN_RIGHT, new Phrase(writer.PageNumber.ToString(), footerFont), document.PageSize.Width - document.RightMargin, y, 0);
        }
    }
}
