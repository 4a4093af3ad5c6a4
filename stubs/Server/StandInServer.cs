// Stand-in for the web services the game calls: NICT's time service
// (http://ntp-b1.nict.go.jp/cgi-bin/time) and the reverse geocoder
// (http://geoapi.heartrails.com/api/json?method=searchByGeoLocation&x=LNG&y=LAT).
// A tiny HTTP/1.1 server on 127.0.0.1, reached as an HTTP proxy; it routes by path only.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public class StandInServer
{
    // The prefecture table shared with the master data: name, latitude, longitude.
    static readonly (string name, double lat, double lng)[] Prefectures =
    {
        ("北海道", 43.064, 141.347), ("宮城県", 38.269, 140.872), ("東京都", 35.690, 139.692),
        ("長野県", 36.651, 138.181), ("愛知県", 35.180, 136.907), ("大阪府", 34.686, 135.520),
        ("広島県", 34.397, 132.460), ("福岡県", 33.607, 130.418),
    };
    static readonly CultureInfo EnUs = CultureInfo.GetCultureInfo("en-US");

    TcpListener listener;

    // Seconds added to the current time in Japan (to try "coming back later").
    public long OffsetSeconds { get; set; }
    public int Port { get; private set; }

    public void Start(int port)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        Task.Run(AcceptLoop);
    }

    public void Stop() { listener.Stop(); }

    async Task AcceptLoop()
    {
        while (true)
        {
            TcpClient client;
            try { client = await listener.AcceptTcpClientAsync(); }
            catch (Exception) { return; } // listener stopped
            _ = Task.Run(() => Handle(client));
        }
    }

    void Handle(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            try
            {
                StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                string[] parts = (reader.ReadLine() ?? "").Split(' ');
                while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                if (parts.Length < 2) return;
                string target = parts[1].StartsWith("/") ? "http://localhost" + parts[1] : parts[1];
                Uri uri = new Uri(target);
                Answer(uri.AbsolutePath, uri.Query, out int status, out string type, out string body);
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                string head = "HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") + "\r\n"
                    + "Content-Type: " + type + "; charset=utf-8\r\nContent-Length: " + bytes.Length
                    + "\r\nConnection: close\r\n\r\n";
                stream.Write(Encoding.ASCII.GetBytes(head));
                stream.Write(bytes);
                Console.WriteLine(parts[0] + " " + uri.PathAndQuery + " -> " + status + " " + body.TrimEnd('\n'));
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
    }

    void Answer(string path, string query, out int status, out string type, out string body)
    {
        status = 200;
        type = "text/plain";
        if (path == "/cgi-bin/time")
        {
            DateTime jst = DateTime.UtcNow.AddHours(9).AddSeconds(OffsetSeconds);
            body = jst.ToString("ddd MMM d HH':'mm':'ss yyyy", EnUs) + " JST\n";
        }
        else if (path == "/offset" && long.TryParse(Param(query, "seconds"), out long seconds))
        {
            OffsetSeconds = seconds;
            body = seconds + "\n";
        }
        else if (path == "/api/json" && Param(query, "method") == "searchByGeoLocation")
        {
            type = "application/json";
            body = Geocode(Param(query, "x"), Param(query, "y"));
        }
        else
        {
            status = 404;
            body = "not found\n";
        }
    }

    static string Geocode(string x, string y)
    {
        if (!double.TryParse(x, NumberStyles.Float, CultureInfo.InvariantCulture, out double lng)
            || !double.TryParse(y, NumberStyles.Float, CultureInfo.InvariantCulture, out double lat))
            return "{\"response\":{\"error\":\"x and y must be numbers\"}}";
        string best = null;
        double bestDistance = double.MaxValue;
        foreach (var p in Prefectures)
        {
            double d = (p.lat - lat) * (p.lat - lat) + (p.lng - lng) * (p.lng - lng);
            if (d < bestDistance) { bestDistance = d; best = p.name; }
        }
        return "{\"response\":{\"location\":[{\"prefecture\":\"" + best + "\",\"x\":\""
            + lng.ToString(CultureInfo.InvariantCulture) + "\",\"y\":\"" + lat.ToString(CultureInfo.InvariantCulture) + "\"}]}}";
    }

    static string Param(string query, string name)
    {
        foreach (string pair in query.TrimStart('?').Split('&'))
        {
            int eq = pair.IndexOf('=');
            if (eq > 0 && pair.Substring(0, eq) == name) return WebUtility.UrlDecode(pair.Substring(eq + 1));
        }
        return null;
    }
}
