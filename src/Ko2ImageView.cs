/*
 * Shows one image in a picture box and lets the user pan with a left drag, zoom about the pointer
 * with the wheel and reset with a right click. All three edit one affine matrix, and the Paint
 * handler draws the loaded image through it, so each change ends with a Refresh that repaints.
 * Images are read from a file into memory, and the previous one is disposed when a new one is
 * loaded.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.IO;


namespace rennevel
{
    public class Ko2ImageView : Ko2View
    {
        private System.Windows.Forms.PictureBox m_pb;
        private System.Drawing.Image m_image;
        private System.Drawing.Image m_zoomed;
        private System.Drawing.PointF m_old_position;
        /// <summary>
        /// Maps image coordinates to picture box coordinates; every change is appended, so it acts
        /// after the transforms already there.
        /// </summary>
        private System.Drawing.Drawing2D.Matrix m_affine;
        private bool m_dragging = false;

        public Ko2ImageView()
        {
            Name = "ImageView";            
            var panel = new Panel();
            panel.Dock = DockStyle.Fill;
            this.Controls.Add(panel);
            m_pb = new System.Windows.Forms.PictureBox();
            m_pb.Dock = System.Windows.Forms.DockStyle.Fill;
            panel.Controls.Add(m_pb);
            m_pb.MouseDown += Ko2ImageView_MouseDown;
            m_pb.MouseMove += Ko2ImageView_MouseMove;
            m_pb.MouseUp += Ko2ImageView_MouseUp;
            m_pb.MouseWheel += Ko2ImageView_MouseWheel;
            m_pb.Resize += Ko2ImageView_Resize;
            m_pb.Paint += new System.Windows.Forms.PaintEventHandler(this.Ko2ImageViewPicureBox_Paint);
            m_affine = new Matrix();
            Ko2ImageView_Resize(null, null);
        }

        void Ko2ImageView_MouseDown(object sender, MouseEventArgs e)
        {
            Desktop.ChangeActiveFrame(Holder);
            if (e.Button == MouseButtons.Right)
            {
                // Reset makes the matrix the identity, putting the image back at the top-left
                // corner at scale 1.
                m_affine.Reset();
                m_pb.Refresh();
            }
            else
            {
                m_pb.Focus();
                m_old_position.X = e.X;
                m_old_position.Y = e.Y;
                m_dragging = true;
            }
        }
        
        void Ko2ImageView_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_dragging == true)
            {
                m_affine.Translate(e.X - m_old_position.X, e.Y - m_old_position.Y, MatrixOrder.Append);
                m_pb.Refresh();
                m_old_position.X = e.X;
                m_old_position.Y = e.Y;
            }
        }

        void Ko2ImageView_MouseUp(object sender, MouseEventArgs e)
        {
            m_dragging = false;
        }

        void Ko2ImageView_MouseWheel(object sender, MouseEventArgs e)
        {
            // Zoom keeps the point under the pointer fixed: move it to the origin, scale, move it
            // back. With the pointer at (100, 50) and a 1.5 zoom, the point (110, 50) goes to (10,
            // 0), (15, 0) and then (115, 50), while (100, 50) stays put.
            m_affine.Translate(-e.X, -e.Y, MatrixOrder.Append);
            if (e.Delta > 0)
            {
                // Elements[0] is the x scale while no rotation is applied; it is checked before
                // scaling, so the scale can climb to just under 150 and fall to about 0.0067.
                if (m_affine.Elements[0] < 100.0f)
                {
                    m_affine.Scale(1.5f, 1.5f, MatrixOrder.Append);
                }
            }
            else
            {
                if (m_affine.Elements[0] > 0.01)
                {
                    m_affine.Scale(1.0f/1.5f, 1.0f/1.5f, MatrixOrder.Append);
                }
            }
            m_affine.Translate(e.X, e.Y, MatrixOrder.Append);
            m_pb.Refresh();
        }

        void Ko2ImageView_Resize(object sender, System.EventArgs e)
        {
            m_pb.Refresh();
        }

        private System.Drawing.Image LoadImage(string filename)
        {
            // Image.FromStream needs its stream to stay open for the life of the image, so the
            // file is read whole and closed at once, and the memory stream is left open.
            MemoryStream stream = new MemoryStream(File.ReadAllBytes(filename));
            return System.Drawing.Image.FromStream(stream);
        }

        /// <summary>
        /// The image is drawn by the Paint handler from m_image; m_pb.Image itself is never set in
        /// this view. The image viewed before is disposed.
        /// </summary>
        public void ViewFile(string file)
        {
            if (m_image != null)
            {
                m_image.Dispose();
                m_image = null;
            }
            // The matrix is not reset here, so a new image opens at the pan and zoom left by the
            // previous one until a right click.
            m_image = LoadImage(file);
            m_pb.Refresh();
        }

        public void DrawImage(Graphics g)
        {
            if (m_image == null) return;
            g.Transform = m_affine;
            g.InterpolationMode = InterpolationMode.Bicubic;
            g.DrawImage(m_image, 0, 0);
            System.Console.WriteLine("DrawImage");
        }

        private void Ko2ImageViewPicureBox_Paint(object sender, PaintEventArgs e)
        {
            System.Console.WriteLine("PictureBox_Paint");
            DrawImage(e.Graphics);
        }
    }
}
