/*
 * Runs the SettingCertificates widget end to end against a store directory passed through
 * CERTSVC_STORE. The widget host stub creates the widget from the id given as the program
 * argument. The store is built once with a self-signed CA and an end-user certificate it signed.
 * Each run sends input lines (tap, back, key) and checks log lines and the printed view tree, most
 * often only the window printed last.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using Xunit;

public class SettingCertificatesTests
{
    /// <summary>
    /// A fixed UTC instant lets the expected "Valid from" and "Valid to" texts be computed exactly.
    /// </summary>
    private static readonly DateTimeOffset NotBefore = new DateTimeOffset(2025, 1, 2, 3, 4, 5, TimeSpan.Zero);
    /// <summary>
    /// The store is static, so it is built once and shared by every test, and no test writes to it.
    /// </summary>
    private static readonly string Store = MakeStore();

    /// <summary>
    /// A store with a self-signed CA in system/ and an end-user certificate with its key in email/.
    /// </summary>
    private static string MakeStore()
    {
        string store = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(store + "/system");
        Directory.CreateDirectory(store + "/email");
        using RSA caKey = RSA.Create(1024), userKey = RSA.Create(1024);
        var caRequest = new CertificateRequest("CN=Test Root CA, O=Test Org", caKey, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        // The CA flag set here is what makes the CA's details show "Certification authority:
        // True".
        caRequest.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
        using X509Certificate2 ca = caRequest.CreateSelfSigned(NotBefore, NotBefore.AddYears(10));
        var userRequest = new CertificateRequest("CN=Alice, O=Alice Org", userKey, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        // These two flags are expected as the text "Digital Signature, Key Encipherment".
        userRequest.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.KeyEncipherment, true));
        using X509Certificate2 user = userRequest.Create(ca, NotBefore, NotBefore.AddYears(1), new byte[] { 0x12, 0x34, 0xAB });
        File.WriteAllText(store + "/system/ca.pem", ca.ExportCertificatePem());
        // The certificate and its private key share one PEM file in email/.
        File.WriteAllText(store + "/email/user.pem", user.ExportCertificatePem() + "\n" + userKey.ExportPkcs8PrivateKeyPem());
        return store;
    }

    /// <summary>
    /// Starts the widget on the store, writes the input lines and returns all that it printed.
    /// </summary>
    private static string Run(string store, params string[] lines)
    {
        // The last argument is the widget id that the host stub looks up in the widget set.
        var run = new AppRun("002_SettingCertificates", "SettingCertificates", "CERTSVC_STORE", store, "certificates@org.tizen.cssetting-certificates");
        foreach (string line in lines)
        {
            run.Send(line);
        }
        return run.End();
    }

    private static string LastPage(string store, params string[] lines)
    {
        string output = Run(store, lines);
        // Keeps the window printed after the final input line. If no window was printed,
        // LastIndexOf gives -1 and Substring throws.
        return output.Substring(output.LastIndexOf("Window orientations"));
    }

    [Fact]
    public void StartLoadsBothListsAndShowsTheCategories()
    {
        string output = Run(Store);
        Assert.Contains("D/SettingMain.Program: Main SettingMain\n", output);
        Assert.Contains("D/SettingMain.Program: OnCreate SettingMain\n", output);
        // The store holds two certificates in all, one in system/ and one in email/.
        Assert.Contains("D/SettingMain.Certificate: All store length: 2\n", output);
        Assert.Contains("AppBar Manage certificates\n      ScrollableBase\n        DefaultLinearItem Trusted root CA certificates\n        DefaultLinearItem User certificates\n", output);
    }

    [Fact]
    public void ListsShowTheWholeStoreTheEndUserCertificatesOrNoCertificate()
    {
        string all = LastPage(Store, "tap Trusted root CA certificates");
        Assert.Contains("AppBar Trusted root CA certificates\n", all);
        Assert.Contains("DefaultLinearItem Test Root CA\n", all);
        Assert.Contains("DefaultLinearItem Alice\n", all);
        string user = LastPage(Store, "tap User certificates");
        Assert.Contains("DefaultLinearItem Alice\n", user);
        Assert.DoesNotContain("Test Root CA", user);
        // A fresh empty directory yields the placeholder item instead of certificate items.
        string none = LastPage(Directory.CreateTempSubdirectory().FullName, "tap Trusted root CA certificates");
        Assert.Contains("ScrollableBase\n        DefaultLinearItem No certificate found.\n", none);
    }

    [Fact]
    public void DetailsAreReadFromTheCertificate()
    {
        // Titles and values alternate. Each entry after the first must follow a depth-4 TextLabel
        // line prefix, so each label text there is expected to begin with four spaces.
        string[] fields =
        {
            "Owner", "Common name:", "Alice", "Organization:", "Alice Org",
            "Issuer", "Common name:", "Test Root CA", "Organization:", "Test Org",
            "Certificate information", "Version:", "3",
            "Valid from:", NotBefore.UtcDateTime.ToString("U"), "Valid to:", NotBefore.AddYears(1).UtcDateTime.ToString("U"),
            "Serial number:", "1234AB", "Signature algorithm:", "sha256WithRSAEncryption", "Key usage:", "Digital Signature, Key Encipherment",
            "Certification authority:", "False", "Public key:", "Public-Key: (1024 bit)\n    Modulus:\n  00:",
        };
        string details = LastPage(Store, "tap User certificates", "tap Alice");
        Assert.Contains("AppBar Certificate details\n", details);
        Assert.Contains(string.Join("\n        TextLabel     ", fields), details);
        string ca = LastPage(Store, "tap Trusted root CA certificates", "tap Test Root CA");
        Assert.Contains("Certification authority:\n        TextLabel     True\n", ca);
    }

    [Fact]
    public void BackReturnsToThePageBeforeOrHandsPopToTheHost()
    {
        Assert.Contains("AppBar User certificates\n", LastPage(Store, "tap User certificates", "tap Alice", "back"));
        Assert.Contains("AppBar Manage certificates\n", LastPage(Store, "tap User certificates", "back"));
        // On the first page there is no page before, so back reaches the host, which prints the
        // decoded content info.
        Assert.Contains("Widget content info: WIDGET_ACTION=POP\n", Run(Store, "back"));
    }

    [Fact]
    public void BackOrEscapeKeyExitsOnce()
    {
        foreach (string key in new[] { "XF86Back", "Escape" })
        {
            // The tap after the exit key must not be handled, so no User certificates page may
            // appear.
            string output = Run(Store, "key " + key, "tap User certificates");
            Assert.Single(Regex.Matches(output, "Application Exit"));
            Assert.DoesNotContain("AppBar User certificates", output);
        }
        // Return is not an exit key.
        Assert.DoesNotContain("Application Exit", Run(Store, "key Return"));
    }

    [Fact]
    public void MissingStoreIsLoggedAndBothListsShowNoCertificate()
    {
        // A path that does not exist stands for a missing store. The log records the native result
        // -7.
        string output = Run(Path.Combine(Store, "missing"), "tap Trusted root CA certificates", "back", "tap User certificates");
        Assert.Contains("D/SettingMain.Certificate: unable to get root certificates, result: -7\n", output);
        // The placeholder appears once for each of the two lists.
        Assert.Equal(2, Regex.Matches(output, "DefaultLinearItem No certificate found.").Count);
    }
}
