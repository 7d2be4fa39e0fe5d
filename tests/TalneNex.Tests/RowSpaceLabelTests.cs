/*
 * Checks that a painted RowSpaceLabel sets its height to rows times (measured text height plus
 * line distance), with a distance of 5 expected before LineDistance is set.
 */
using System;
using System.Drawing;
using TalneNex.CControls;
using Xunit;

namespace TalneNex.Tests
{
    public class RowSpaceLabelTests
    {
        [Fact]
        public void PaintingSpacesRowsByTheLineDistanceThatIsSet()
        {
            RowSpaceLabel label = new RowSpaceLabel { Width = 120, Text = "微博内容很长需要换行显示，" + new string('字', 40) };
            Bitmap bitmap = new Bitmap(400, 400);
            SizeF text = Graphics.FromImage(bitmap).MeasureString(label.Text, label.Font);

            label.DrawToBitmap(bitmap, new Rectangle(0, 0, 400, 400));
            int defaultHeight = label.Height;
            label.LineDistance = 25;
            label.DrawToBitmap(bitmap, new Rectangle(0, 0, 400, 400));

            // Each row grows by 20 when the distance goes from 5 to 25. For a text height of 12
            // and 4 rows, 68 becomes 148, and (148-68)/20 gives 4.
            int rows = (int)Math.Round((label.Height - defaultHeight) / 20.0);
            Assert.True(rows >= 3);
            Assert.Equal(Convert.ToInt16((text.Height + 5) * rows), defaultHeight);
            Assert.Equal(Convert.ToInt16((text.Height + 25) * rows), label.Height);
        }
    }
}
