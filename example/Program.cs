// The example that plays the host: it loads the host stand-in's data, makes the document named on
// the command line (by IDENT) current, starts the plug-in as the host would, and prints what the
// host got back.
using System;
using System.IO;
using CMPNetModule;
using CopyDesign;

static class Program
{
    [STAThread]
    static int Main(string[] args)
    {
        PdmHost host = PdmHost.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "pdm-data.txt"));
        host.Open(args.Length > 0 ? args[0] : "ASM-1000");
        CopyDesignModule module = new CopyDesignModule();
        host.Attach(module);
        int code = host.CallFunction("StartCopyDesign", string.Empty);
        Console.WriteLine("return code: " + code);
        foreach (string prompt in host.Prompts)
            Console.WriteLine("prompt received: " + prompt);
        if (code == 0)
        {
            Console.WriteLine("returned string:");
            Console.WriteLine(module.Substitute("#( ___ReturnString)"));
        }
        return code;
    }
}
