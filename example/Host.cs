/*
 * Drives the plug-in by hand: prints its identity, loads args[0], counts seals and saves to
 * args[1], then, if supported, initialises the key and signs args[2], and finally shows the
 * plug-in's panel.
 */
using System;
using System.Windows.Forms;

namespace Example
{
    static class Host
    {
        [STAThread]
        static void Main(string[] args)
        {
            ICA.ICAInterface ca = new VELVANO.CA();
            Console.WriteLine("{0} {1} {2} icon {3}", ca.Id, ca.Name, ca.Version, ca.Icon.Size);
            ca.Init();
            // C# evaluates these arguments left to right, so loading happens before counting and
            // saving.
            Console.WriteLine("LoadDoc {0}, seals {1}, Save {2}", ca.LoadDoc(args[0]), ca.GetSealCount(), ca.Save(args[1]));
            if (ca.SupportLO)
            {
                ca.LO_Init();
                Console.WriteLine("cert {0}", ca.LO_GetCertData());
                Console.WriteLine("sign {0}", ca.LO_Sign(args[2]));
            }
            Form form = new Form { Text = ca.Name };
            form.Controls.Add(ca.Panel);
            Application.Run(form);
        }
    }
}
