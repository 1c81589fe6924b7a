/*
 * xUnit tests that drive the plug-in through its contract, covering its fixed identity, the
 * loading, counting and saving of a PDF, and signing with the key file named by SOF_KEY.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using AxVELVANOLib;
using VELVANO;
using Xunit;

public class DescribeTests
{
    [Fact]
    public void DescribesItself()
    {
        ICA.ICAInterface ca = new CA();
        Assert.Equal("VELVANO", ca.Id);
        Assert.Equal(".pdf", ca.Extension);
        Assert.Equal("20210330", ca.Version);
        Assert.Equal(new System.Drawing.Size(16, 16), ca.Icon.Size);
    }
}

public class DocumentTests
{
    [Fact]
    public void LoadsCountsSealsAndSaves()
    {
        ICA.ICAInterface ca = new CA();
        ca.Init();
        Assert.IsType<AxVELVANO>(Assert.Single(ca.Panel.Controls));
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        Assert.False(ca.LoadDoc(Path.Combine(dir, "missing.pdf")));
        string input = Path.Combine(dir, "in.pdf");
        // The text contains two "/ByteRange" entries, which the stub seal control counts, so the
        // expected seal count is 2.
        File.WriteAllText(input, "%PDF-1.4\n1 0 obj << /Type /Sig /ByteRange [0 1 2 3] >> endobj\n"
            + "2 0 obj << /Type /Sig /ByteRange [0 4 5 6] >> endobj\n%%EOF\n");
        Assert.True(ca.LoadDoc(input));
        Assert.Equal(2, ca.GetSealCount());
        string output = Path.Combine(dir, "out.pdf");
        Assert.True(ca.Save(output));
        // Matching bytes show that saving writes the loaded document back unchanged.
        Assert.Equal(File.ReadAllBytes(input), File.ReadAllBytes(output));
    }
}

public class KeyTests
{
    /// <summary>
    /// A relative path, so it resolves against the test run's working directory.
    /// </summary>
    const string Key = "SM2_CONTAINER_T1_D0.pfx";

    [Fact]
    public void LogsInExportsAndSigns()
    {
        // Environment variables are process-wide. Both facts that set them sit in this class, so
        // xUnit runs them one after the other.
        Environment.SetEnvironmentVariable("SOF_KEY", Key);
        ICA.ICAInterface ca = new CA();
        ca.LO_Init();
        X509Certificate2 cert = new X509Certificate2(Key, "123456");
        Assert.Equal(Convert.ToBase64String(cert.RawData), ca.LO_GetCertData());
        // The result is base64 for an RSA PKCS#1 SHA-256 signature over the UTF-8 bytes. Non-ASCII
        // text makes the encoding matter for verification.
        byte[] signature = Convert.FromBase64String(ca.LO_Sign("签名 text"));
        Assert.True(cert.GetRSAPublicKey().VerifyData(Encoding.UTF8.GetBytes("签名 text"), signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
    }

    [Fact]
    public void ReportsMissingClientKeyAndWrongPin()
    {
        ICA.ICAInterface ca = new CA();
        // With SOF_KEY unset, the stub client returns an empty user list and last error 1. With a
        // missing file, it returns an empty list and error 0.
        Environment.SetEnvironmentVariable("SOF_KEY", null);
        Assert.Contains("数字证书客户端", Assert.Throws<Exception>(() => ca.LO_Init()).Message);
        Environment.SetEnvironmentVariable("SOF_KEY", "missing.pfx");
        Assert.Contains("枚举失败", Assert.Throws<Exception>(() => ca.LO_Init()).Message);
        Environment.SetEnvironmentVariable("SOF_KEY", Key);
        Environment.SetEnvironmentVariable("VELVANO_PIN", "654321");
        // The 9 matches the stub client's retry count, which starts at 10 and drops by one after a
        // failed login.
        Assert.Equal("登录失败，剩余密码重试次数 9", Assert.Throws<Exception>(() => ca.LO_Init()).Message);
        // Cleared so that later code does not pick up the wrong PIN.
        Environment.SetEnvironmentVariable("VELVANO_PIN", null);
    }
}
