// Stand-in for the seal control, an ActiveX PDF viewer that places seals; it keeps the file's bytes and counts its signatures.
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace AxVELVANOLib
{
    public class AxVELVANO : Control
    {
        byte[] data;

        public int ShowDefMenu { get; set; }

        public void HideMenuItem(int item)
        {
        }

        public int LoadFile(string path)
        {
            if (!File.Exists(path))
            {
                return -1;
            }
            data = File.ReadAllBytes(path);
            return 1;
        }

        public int GetNoteNum(int type)
        {
            if (data == null)
            {
                return 0;
            }
            return Regex.Matches(Encoding.ASCII.GetString(data), "/ByteRange").Count;
        }

        public int SaveTo(string path, string type, int flag)
        {
            if (data == null)
            {
                return 0;
            }
            File.WriteAllBytes(path, data);
            return 1;
        }
    }
}
