/*
 * Draws a label's text wrapped character by character to the control width, leaving LineDistance
 * extra pixels between rows. OnPaint first estimates the row count from the whole text's measured
 * width and sets Height to fit, then repeatedly finds the longest prefix that fits the width,
 * draws it on the current row and continues with the rest. The gap value is used both in the
 * height calculation and in each row's vertical position.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace TalneNex.CControls
{
    public class RowSpaceLabel : Label
    {
        /// <summary>
        /// Extra pixels between rows; 5 unless LineDistance is set.
        /// </summary>
        private int _lineDistance = 5;


        //添加设计器变量.
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 指定用户控件的默认构造函数.
        /// </summary>
        public RowSpaceLabel()
        {
            // 调用构造用户控件所需要的设计器的支持.
            InitializeComponent();

        }



        /// <summary>
        /// 指定用户控件带容器的构造函数.
        /// </summary>
        public RowSpaceLabel(System.ComponentModel.IContainer container)
        {
            //
            // Required for Windows.Forms Class Composition Designer support
            //
            container.Add(this);

            InitializeComponent();

        }

        public int LineDistance
        {
            get
            {

                return this._lineDistance;

            }
            set
            {

                this._lineDistance = value;

            }

        }

        /// <summary>
        /// 清理所有正在使用的资源.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer container is released only on an explicit dispose, not from a
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// 调用构造用户控件所必须的设计器支持.
        /// 使用代码编辑器修改此方法的内容.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            string allstr = this.Text;
            System.Drawing.Font font = this.Font;
            using System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(this.ForeColor); //文字颜色
            SizeF sizeOfStr = graphics.MeasureString(this.Text, this.Font);
            // Row count comes from total text width over control width, rounded to nearest with
            // halves up, e.g. 250/100 = 2.5 gives 3, 260/100 gives 3.
            int rows = Convert.ToInt16(Math.Round(sizeOfStr.Width / this.Width, MidpointRounding.AwayFromZero)); //最大行数
            float remainPixs = sizeOfStr.Width % this.Width;
            float lastRowRemain = remainPixs / this.Width;

            // A remainder under half a width was rounded down above, so a row is added back:
            // 230/100 rounds to 2, and the 0.3 remainder makes it 3.
            if (lastRowRemain > 0 && lastRowRemain < 0.5)
            {

                rows += 1;

            }

            // Each row takes the text height plus the gap, e.g. height 20, gap 5 and 3 rows give
            // 75.
            this.Height = Convert.ToInt16((sizeOfStr.Height + LineDistance) * (rows )); //设置控件大小

            this.AutoSize = false;
            float pointXStart = 0;
            using StringFormat format = new StringFormat();
            int curr = 1;
            int count = allstr.Length;
            int i;
            for (int row = 0; row < count; row++)
            {

                for (i = 0; i < allstr.Length; i++)
                {

                    string substr = allstr.Substring(0, i);

                    string lastsubstr = allstr.Substring(0, i + 1);

                    // Index i is the break point when the first i characters fit and one more
                    // would not.
                    if (graphics.MeasureString(substr, this.Font).Width <= this.Width && graphics.MeasureString(lastsubstr, this.Font).Width > this.Width)
                    {
                        curr = i;

                        break;
                    }

                }

                // Ending the search without a break means the remaining text fits on one row, so
                // it is drawn and painting stops.
                if (i == allstr.Length)
                {

                    // Row y is the measured height times the row plus the gaps above, e.g. row 2
                    // with height 20 and gap 5 draws at 50.
                    e.Graphics.DrawString(allstr, font, brush, pointXStart, Convert.ToInt16(sizeOfStr.Height * row) + row * LineDistance, format);

                    return;

                }

                else
                {

                    string tempCurrentDisplayStr = allstr.Substring(0, curr);
                    // The drawn characters are dropped so the next row's search starts on the
                    // rest.
                    allstr = allstr.Substring(curr);
                    e.Graphics.DrawString(tempCurrentDisplayStr, font, brush, pointXStart, Convert.ToInt16(sizeOfStr.Height * row) + row * LineDistance, format);

                }

            }

        }

    }
}
