/*
 * Adapts a PDF signing control hosted on FrmVELVANO to the ICAInterface plugin contract. It also
 * provides a second "LO" path that signs data with a certificate held in a hardware key through
 * the SofClient COM object. Panel, LoadDoc, GetSealCount and Save all go through frm, which stays
 * null until Init runs. Each LO method enumerates the user list again, takes the first "&&&"
 * entry, splits it on "||" and uses its second field as the container name. GetSignInfo,
 * GetSignList and LO_GetSignInfo return empty results.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

using System.Drawing;
using System.IO;
using sof_client_comLib;

namespace VELVANO
{
    public class CA : ICA.ICAInterface
    {
        /// <summary>
        /// Created only in Init, so members that read it fail with a null reference before Init.
        /// </summary>
        FrmVELVANO frm;
        public string Id
        {
            get
            {
                return "VELVANO";
            }
        }
        public string Name
        {
            get
            {
                return "海南岛CA签章";
            }
        }

        public string Extension
        {
            get
            {
                return ".pdf";
            }
        }

        public Image Icon
        {
            get
            {
                Type type = MethodBase.GetCurrentMethod().DeclaringType;
                // The resource name is built from the namespace, so it resolves to
                // "VELVANO.ca.bmp" and breaks if the namespace changes.
                string resName = string.Format("{0}.{1}", type.Namespace, "ca.bmp");
                using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resName))
                {
                    // Copying into a new Bitmap lets the returned image outlive the stream that
                    // the using block disposes.
                    return new Bitmap(Image.FromStream(stream));
                }
            }
        }

        public string Version
        {
            get
            {
                return "20210330";
            }
        }

        public void Init()
        {
            frm = new FrmVELVANO();
            
            frm.velvano.ShowDefMenu = 0;
            frm.velvano.HideMenuItem(1);//隐藏印章管理
            frm.velvano.HideMenuItem(2);//隐藏我盖的章
        }

        public Panel Panel
        {
            get
            {
                return frm.panel;
            }
        }

        public bool LoadDoc(string filePath)
        {
            // Only a positive return from LoadFile counts as success; zero or negative gives
            // false.
            return frm.velvano.LoadFile(filePath) > 0;
        }

        public int GetSealCount()
        {
            return frm.velvano.GetNoteNum(3);
        }

        public bool Save(string nFilePath)
        {
            // Saves in "pdf" format, and as with LoadDoc only a positive result means success.
            return frm.velvano.SaveTo(nFilePath, "pdf", 0) > 0;
        }

        public Dictionary<string, string> GetSignInfo(int i)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            
            return dic;
        }

        public string GetSignList()
        {
            return "";
        }

        public bool SupportLO { get { return true; } }
        /// <summary>
        /// Built when the object is constructed, independent of Init, so the LO methods do not
        /// depend on the form.
        /// </summary>
        ISofClient GMCom = new SofClientClass();
        public void LO_Init()
        {
            string str = GMCom.SOF_GetUserList();
            // The error code is read right after enumeration, so a failing client is reported
            // before the list is parsed.
            if (GMCom.SOF_GetLastError() != 0)
            {
                throw new Exception("数字证书客户端软件可能未安装或存在异常，请重新安装客户端。");
            }
            // The marker may appear in any entry, while the container below always comes from the
            // first entry.
            if (str == "" || !str.Contains("SM2_CONTAINER_T1_D0"))
            {
                throw new Exception("枚举失败，未插入key或key内无证书。\n请确认已插入key，且数字证书客户端读取到证书信息。");
            }
            string[] temp = str.Split(new string[] { "&&&" }, StringSplitOptions.RemoveEmptyEntries);
            // Example: "a||c1&&&b||c2" gives first entry "a||c1", then ["a","c1"], so the
            // container is "c1". If the first entry has no "||", temp[1] throws.
            temp = temp[0].Split(new string[] { "||" }, StringSplitOptions.RemoveEmptyEntries);
            string containername = temp[1];
            // The PIN comes from the VELVANO_PIN environment variable, falling back to the literal
            // when it is unset.
            if (!GMCom.SOF_Login(temp[1], Environment.GetEnvironmentVariable("VELVANO_PIN") ?? "123456"))
            {
                // The remaining retry count is queried only after a failed login and is put in the
                // message.
                int retcount= GMCom.SOF_GetPinRetryCount(temp[1]);
                throw new Exception("登录失败，剩余密码重试次数 " + retcount);
            }
            // The exported certificate is discarded here.
            GMCom.SOF_ExportUserCert(containername);
        }

        public string LO_Sign(string data)
        {
            string str = GMCom.SOF_GetUserList();
            // Unlike LO_Init, this checks only for an empty list, not the error code or the
            // container marker.
            if (str == "")
            {
                throw new Exception("枚举失败，未插入key或key内无证书。");
            }
            string[] temp = str.Split(new string[] { "&&&" }, StringSplitOptions.RemoveEmptyEntries);
            temp = temp[0].Split(new string[] { "||" }, StringSplitOptions.RemoveEmptyEntries);
            string containername = temp[1];
            // Returns the COM result string unchanged.
            return GMCom.SOF_SignMessage(0, containername, data);
        }

        public string LO_GetCertData()
        {
            string str = GMCom.SOF_GetUserList();
            if (str == "")
            {
                throw new Exception("枚举失败，未插入key或key内无证书。");
            }
            string[] temp = str.Split(new string[] { "&&&" }, StringSplitOptions.RemoveEmptyEntries);
            temp = temp[0].Split(new string[] { "||" }, StringSplitOptions.RemoveEmptyEntries);
            string containername = temp[1];
            return GMCom.SOF_ExportUserCert(containername);
        }

        public Dictionary<string, string> LO_GetSignInfo()
        {
            // Always empty; nothing is read from the key.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            return dic;
        }
    }
}
