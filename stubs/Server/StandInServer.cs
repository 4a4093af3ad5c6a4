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
    // The 47 prefectural offices: name, latitude, longitude. A point is answered with the
    // prefecture of the nearest office, and with no location when every office is more than
    // MaxDegrees away (outside Japan).
    static readonly (string name, double lat, double lng)[] Prefectures =
    {
        ("北海道", 43.064, 141.347), ("青森県", 40.824, 140.740), ("岩手県", 39.704, 141.153),
        ("宮城県", 38.269, 140.872), ("秋田県", 39.719, 140.102), ("山形県", 38.240, 140.364),
        ("福島県", 37.750, 140.468), ("茨城県", 36.342, 140.447), ("栃木県", 36.566, 139.884),
        ("群馬県", 36.391, 139.061), ("埼玉県", 35.857, 139.649), ("千葉県", 35.605, 140.123),
        ("東京都", 35.690, 139.692), ("神奈川県", 35.448, 139.643), ("新潟県", 37.902, 139.024),
        ("富山県", 36.695, 137.211), ("石川県", 36.594, 136.626), ("福井県", 36.065, 136.222),
        ("山梨県", 35.664, 138.568), ("長野県", 36.651, 138.181), ("岐阜県", 35.391, 136.722),
        ("静岡県", 34.977, 138.383), ("愛知県", 35.180, 136.907), ("三重県", 34.730, 136.509),
        ("滋賀県", 35.004, 135.869), ("京都府", 35.021, 135.756), ("大阪府", 34.686, 135.520),
        ("兵庫県", 34.691, 135.183), ("奈良県", 34.685, 135.833), ("和歌山県", 34.226, 135.168),
        ("鳥取県", 35.504, 134.238), ("島根県", 35.472, 133.051), ("岡山県", 34.662, 133.935),
        ("広島県", 34.397, 132.460), ("山口県", 34.186, 131.471), ("徳島県", 34.066, 134.559),
        ("香川県", 34.340, 134.043), ("愛媛県", 33.842, 132.766), ("高知県", 33.560, 133.531),
        ("福岡県", 33.607, 130.418), ("佐賀県", 33.249, 130.299), ("長崎県", 32.745, 129.874),
        ("熊本県", 32.790, 130.742), ("大分県", 33.238, 131.613), ("宮崎県", 31.911, 131.424),
        ("鹿児島県", 31.560, 130.558), ("沖縄県", 26.212, 127.681),
    };
    const double MaxDegrees = 3;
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
            // The time comes from this machine's clock, moved to UTC+9 and shifted by
            // OffsetSeconds, not from the real service's clock; an offset of 3600 answers one hour
            // ahead.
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
            // Distance is squared degrees with latitude and longitude weighted alike, so a point
            // near a prefectural border can get the neighbour whose office is closer, unlike a
            // real reverse geocoder.
            double d = (p.lat - lat) * (p.lat - lat) + (p.lng - lng) * (p.lng - lng);
            if (d < bestDistance) { bestDistance = d; best = p.name; }
        }
        if (bestDistance > MaxDegrees * MaxDegrees)
            return "{\"response\":{\"error\":\"no prefecture near this point\"}}";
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
