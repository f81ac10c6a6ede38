// Stand-in for the game's web server (its PHP endpoints): a small HttpListener program that answers the
// addresses in Constants by their last path segment and stores what it is sent in the data folder.
// Usage: GameServer [--port N] [--data DIR]   (defaults 8801 and ./server-data)
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Text.Json.Nodes;

public static class Program
{
    private static string dataDir = "server-data";

    public static int Main(string[] args)
    {
        int port = 8801;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--port" && i + 1 < args.Length && int.TryParse(args[i + 1], out port))
            {
                i++;
            }
            else if (args[i] == "--data" && i + 1 < args.Length)
            {
                dataDir = args[++i];
            }
            else
            {
                Console.Error.WriteLine("usage: GameServer [--port N] [--data DIR]");
                return 2;
            }
        }
        Directory.CreateDirectory(dataDir);

        string prefix = "http://127.0.0.1:" + port + "/";
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        try
        {
            listener.Start();
        }
        catch (HttpListenerException e)
        {
            Console.Error.WriteLine("cannot listen on " + prefix + ": " + e.Message);
            return 1;
        }
        Console.WriteLine("listening on " + prefix);

        // One request at a time: the game waits for each answer, and the data files need no locking.
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            Handle(context.Request, context.Response);
        }
    }

    private static void Handle(HttpListenerRequest request, HttpListenerResponse response)
    {
        string path = request.Url.AbsolutePath;
        string endpoint = path.Substring(path.LastIndexOf('/') + 1);
        Console.WriteLine(request.HttpMethod + " " + request.RawUrl);

        switch (endpoint)
        {
            case "get_new_version.php":
                GetNewVersion(response);
                break;
            case "ad_weight.json":
                AdWeight(response);
                break;
            case "set_level_enter.php":
                SetLevelEnter(request, response);
                break;
            case "save_multi_data.php":
                Store("saves.json", ReadForm(request));
                Reply(response, 200, "success");
                break;
            case "get_data.php":
                Reply(response, 200, Table("saves.json")[request.QueryString["id"] ?? ""]?.GetValue<string>() ?? "");
                break;
            case "submit_score.php":
                Store("scores.json", request.QueryString);
                Reply(response, 200, "success");
                break;
            case "get_rank.php":
                GetRank(request, response);
                break;
            default:
                Reply(response, 404, "not found");
                break;
        }
    }

    // "version#force#text" from version.txt (the line end of the file dropped); empty when there is none.
    private static void GetNewVersion(HttpListenerResponse response)
    {
        string file = Path.Combine(dataDir, "version.txt");
        string text = File.Exists(file) ? File.ReadAllText(file).TrimEnd('\r', '\n') : "";
        Reply(response, 200, text);
    }

    private static void AdWeight(HttpListenerResponse response)
    {
        string file = Path.Combine(dataDir, "ad_weight.json");
        if (File.Exists(file))
        {
            Reply(response, 200, File.ReadAllText(file), "application/json");
        }
        else
        {
            // Not found, with nothing in the body: the game then keeps its default weights.
            Reply(response, 404, "");
        }
    }

    // Each level a player enters is appended to level_enter.txt, one a line.
    private static void SetLevelEnter(HttpListenerRequest request, HttpListenerResponse response)
    {
        string level = request.QueryString["level"];
        File.AppendAllText(Path.Combine(dataDir, "level_enter.txt"), level + "\n");
        Reply(response, 200, "success");
    }

    // The cloud saves (saves.json: account id -> the save the game sent, as text) and the levels
    // (scores.json: account id -> level), each a JSON object in the data folder.
    private static JsonObject Table(string name)
    {
        string file = Path.Combine(dataDir, name);
        return File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)).AsObject() : new JsonObject();
    }

    // Stores the "data" (saves) or "level" (scores) the fields carry under their "id".
    private static void Store(string name, NameValueCollection fields)
    {
        JsonObject table = Table(name);
        table[fields["id"]] = name == "scores.json" ? JsonValue.Create(int.Parse(fields["level"])) : JsonValue.Create(fields["data"]);
        File.WriteAllText(Path.Combine(dataDir, name), table.ToJsonString());
    }

    private static NameValueCollection ReadForm(HttpListenerRequest request)
    {
        using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
        {
            return HttpUtility.ParseQueryString(reader.ReadToEnd());
        }
    }

    // ids=a,b,c: {"a": level, ...} for the ids that have one.
    private static void GetRank(HttpListenerRequest request, HttpListenerResponse response)
    {
        JsonObject scores = Table("scores.json");
        JsonObject levels = new JsonObject();
        foreach (string id in (request.QueryString["ids"] ?? "").Split(','))
        {
            if (scores[id] != null)
            {
                levels[id] = scores[id].DeepClone();
            }
        }
        Reply(response, 200, levels.ToJsonString(), "application/json");
    }

    private static void Reply(HttpListenerResponse response, int status, string body, string type = "text/plain")
    {
        byte[] bytes = Encoding.UTF8.GetBytes(body);
        response.StatusCode = status;
        response.ContentType = type + "; charset=utf-8";
        response.ContentLength64 = bytes.Length;
        response.OutputStream.Write(bytes, 0, bytes.Length);
        response.OutputStream.Close();
    }
}
