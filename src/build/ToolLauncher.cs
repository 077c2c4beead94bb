using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

internal static class ToolLauncher {
    private const string ToolName = "Hunt";
    private const string Title = "사냥기록장 · jalvebex";

    [STAThread]
    private static int Main(string[] args) {
        try {
            // Both resources are read before the arguments are checked, so a missing resource
            // makes even the self-test fall into the catch and return 1.
            byte[] html = Resource("tool.html");
            byte[] icon = Resource("tool.ico");
            if (args.Length == 1 && args[0] == "--self-test") {
                // Byte 2 of an ICO header is the low byte of the image type, which is 1 for icons;
                // the size floors reject truncated embeds.
                if (html.Length < 5000 || icon.Length < 100 || icon[2] != 1) return 2;
                string text = Encoding.UTF8.GetString(html);
                // The page must hold at least one of the three brand markers and also the folder
                // marker text.
                if ((!text.Contains("brand-sidebar") && !text.Contains("top-brand-banner") && !text.Contains("brand-ad")) || !text.Contains("VALNOLIO")) return 3;
                return 0;
            }
            string edge = FindEdge();
            if (edge == null) {
                MessageBox.Show("Microsoft Edge를 찾을 수 없습니다. 함께 제공한 HTML 파일을 Chrome 또는 Edge에서 열어 주세요.", Title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return 1;
            }
            // CreateDirectory also builds the missing parent folders and does nothing if the path
            // already exists.
            string root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "VALNOLIO", "Tools", ToolName);
            Directory.CreateDirectory(root);
            string htmlPath = Path.Combine(root, "index.html");
            string iconPath = Path.Combine(root, "icon.ico");
            // Files are rewritten only when their bytes differ, so later launches leave identical
            // copies untouched.
            WriteIfChanged(htmlPath, html);
            WriteIfChanged(iconPath, icon);
            // Uri turns the absolute path into an escaped file URL, and the quotes keep it one
            // argument.
            string url = new Uri(htmlPath).AbsoluteUri;
            var info = new ProcessStartInfo(edge, "--new-window --app=\"" + url + "\"");
            // The browser executable is started directly and the launcher exits without waiting
            // for it.
            info.UseShellExecute = false;
            Process.Start(info);
            return 0;
        } catch (Exception error) {
            MessageBox.Show("실행하지 못했습니다. 함께 제공한 HTML 파일로 실행해 주세요.\r\n\r\n" + error.Message, Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return 1;
        }
    }

    private static byte[] Resource(string name) {
        using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name)) {
            if (stream == null) throw new FileNotFoundException("프로그램 리소스를 찾지 못했습니다.");
            using (var memory = new MemoryStream()) {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }
    }

    private static void WriteIfChanged(string path, byte[] content) {
        if (File.Exists(path)) {
            using (var sha = SHA256.Create()) {
                // Digests are compared as base64 strings because byte arrays compare by reference.
                if (Convert.ToBase64String(sha.ComputeHash(File.ReadAllBytes(path))) == Convert.ToBase64String(sha.ComputeHash(content))) return;
            }
        }
        File.WriteAllBytes(path, content);
    }

    private static string FindEdge() {
        // The first folder that holds the browser wins, so a machine-wide install beats a per-user
        // one.
        string[] roots = { Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) };
        foreach (string root in roots) {
            string candidate = Path.Combine(root, "Microsoft", "Edge", "Application", "msedge.exe");
            if (File.Exists(candidate)) return candidate;
        }
        return null;
    }
}
