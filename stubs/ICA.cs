// Stand-in for the signing program's plug-in contract, which the program hands in and is not had here.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ICA
{
    public interface ICAInterface
    {
        string Id { get; }
        string Name { get; }
        string Extension { get; }
        Image Icon { get; }
        string Version { get; }
        void Init();
        Panel Panel { get; }
        bool LoadDoc(string filePath);
        int GetSealCount();
        bool Save(string nFilePath);
        Dictionary<string, string> GetSignInfo(int i);
        string GetSignList();
        bool SupportLO { get; }
        void LO_Init();
        string LO_Sign(string data);
        string LO_GetCertData();
        Dictionary<string, string> LO_GetSignInfo();
    }
}
