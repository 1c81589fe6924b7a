/*
 * Form with the seal control filling a public panel, which in turn fills the form.
 */
using System.Windows.Forms;
using AxVELVANOLib;

namespace VELVANO
{
    public class FrmVELVANO : Form
    {
        public Panel panel = new Panel { Dock = DockStyle.Fill };
        public AxVELVANO velvano = new AxVELVANO { Dock = DockStyle.Fill };

        public FrmVELVANO()
        {
            panel.Controls.Add(velvano);
            Controls.Add(panel);
        }
    }
}
