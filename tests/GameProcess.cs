// Runs the built player and the server stand-in as processes, and reads and writes the save.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using ElbeLor.GameEngine.Libs.DataStore;
using ElbeLor.Pelnoro.Core;
using Xunit;

/// <summary>
/// Each instance owns a temporary data folder that every Play shares, so the save carries over from
/// one start to the next until Dispose deletes the folder.
/// </summary>
public sealed class GameProcess : IDisposable
{
    public static readonly string Root = FindRoot();
    public readonly string Data = Directory.CreateTempSubdirectory("game-").FullName;
    /// <summary>
    /// The default address is loopback port 9; tests that need a working server replace it with
    /// ServerProcess.Url.
    /// </summary>
    public string ServerUrl = "http://127.0.0.1:9";
    /// <summary>
    /// When null, the player is started without that argument.
    /// </summary>
    public string FacebookFile;

    // Feeds the commands to a fresh start of the player and returns what it printed.
    public string Play(params string[] commands)
    {
        string args = "--data \"" + Data + "\" --server " + ServerUrl + (FacebookFile == null ? "" : " --facebook \"" + FacebookFile + "\"");
        // One command per line, with a trailing newline so the last command is read as a whole
        // line.
        string output = Run(Path.Combine(Root, "player/bin/Debug/net10.0/Player.dll"), args, string.Join("\n", commands) + "\n");
        // Any test whose player output contains EXCEPTION fails here, whatever its own assertions.
        Assert.DoesNotContain("EXCEPTION", output);
        return output;
    }

    public string SavePath
    {
        get { return Path.Combine(Data, "GameData.dat"); }
    }

    public UserDataStruct Save
    {
        get
        {
            // Decrypts first, then deserializes, and returns a new object read from disk each
            // time.
            byte[] plain = new DesEncryption().Decrypt(File.ReadAllBytes(SavePath));
            return (UserDataStruct)new BinaryFormatter().Deserialize(new MemoryStream(plain));
        }
        set
        {
            MemoryStream stream = new MemoryStream();
            // The reverse of the getter: serialize, encrypt, replace the file, so the next Play
            // starts on this save.
            new BinaryFormatter().Serialize(stream, value);
            File.WriteAllBytes(SavePath, new DesEncryption().Encrypt(stream.ToArray()));
        }
    }

    // The lines of the last `show` in the output.
    public static string[] LastShow(string output)
    {
        string[] lines = output.Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
        // Lines are trimmed of '\r' so the markers match either line ending. With no show, start
        // is -1 and IndexOf throws.
        int start = Array.LastIndexOf(lines, "--- show ---");
        int end = Array.IndexOf(lines, "--- end ---", start);
        return lines.Skip(start + 1).Take(end - start - 1).ToArray();
    }

    public static string Run(string dll, string args, string input)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + dll + "\" " + args)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        using (Process process = Process.Start(start))
        {
            process.StandardInput.Write(input);
            // Closing input lets the player see end of input after the last command.
            process.StandardInput.Close();
            // Reading asynchronously lets the wait below time out instead of blocking on a player
            // that never exits.
            var output = process.StandardOutput.ReadToEndAsync();
            // After 180 seconds the player and its children are killed; whatever it printed is
            // still returned.
            if (!process.WaitForExit(180000))
            {
                process.Kill(true);
            }
            return output.Result;
        }
    }

    public void Dispose()
    {
        Directory.Delete(Data, true);
    }

    private static string FindRoot()
    {
        string dir = AppContext.BaseDirectory;
        // Climbs from the test binaries to the folder holding player/Player.csproj. At the
        // filesystem root GetDirectoryName returns null and Path.Combine throws.
        while (!File.Exists(Path.Combine(dir, "player/Player.csproj")))
        {
            dir = Path.GetDirectoryName(dir);
        }
        return dir;
    }
}

// The game server stand-in on a free loopback port, with its own data folder.
public sealed class ServerProcess : IDisposable
{
    public readonly string Data = Directory.CreateTempSubdirectory("server-").FullName;
    public readonly string Url;
    private readonly Process process;

    public ServerProcess()
    {
        // Port 0 lets the system pick a free port; the probe is stopped so the server can bind to
        // it.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Url = "http://127.0.0.1:" + port;
        string dll = Path.Combine(GameProcess.Root, "stubs/GameServer/bin/Debug/net10.0/GameServer.dll");
        process = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" --port " + port + " --data \"" + Data + "\"")
        {
            RedirectStandardOutput = true,
            UseShellExecute = false,
        });
        // Blocks until a line starting with "listening" is printed, so the URL is ready on return.
        // If output ends first, ReadLine returns null and StartsWith throws.
        while (!process.StandardOutput.ReadLine().StartsWith("listening"))
        {
        }
        // Keeps draining the server's output after startup.
        process.StandardOutput.ReadToEndAsync();
    }

    public void Dispose()
    {
        // The server is waited out before its folder is deleted.
        process.Kill(true);
        process.WaitForExit();
        Directory.Delete(Data, true);
    }
}
