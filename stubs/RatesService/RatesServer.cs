// Stand-in for the public crypto rates web API (min-api.cryptocompare.com): answers the
// pricemulti, histominute and histohour requests of the game from a plain text price table.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace RatesService
{
    public static class RatesServer
    {
        public static HttpListener Start(string prefix, string tableFile)
        {
            var table = new PriceTable(tableFile);
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(() => Serve(listener, table)) { IsBackground = true }.Start();
            return listener;
        }

        private static void Serve(HttpListener listener, PriceTable table)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return; // listener stopped
                }
                var status = 200;
                string body;
                try
                {
                    body = Answer(context.Request, table, ref status);
                }
                catch (Exception e)
                {
                    status = 500;
                    body = Error(e.GetType().Name);
                }
                try
                {
                    var bytes = Encoding.UTF8.GetBytes(body);
                    context.Response.StatusCode = status;
                    context.Response.ContentType = "application/json; charset=UTF-8";
                    context.Response.ContentLength64 = bytes.Length;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
                catch (HttpListenerException)
                {
                    // the client went away
                }
            }
        }

        private static string Answer(HttpListenerRequest request, PriceTable table, ref int status)
        {
            var query = request.QueryString;
            var path = request.Url.AbsolutePath;
            status = 404;

            if (path == "/data/pricemulti")
            {
                if (query["tsyms"] != "USD") return Error("Only USD is supported");
                var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                var json = new StringBuilder();
                foreach (var fsym in (query["fsyms"] ?? string.Empty).Split(','))
                {
                    double price;
                    if (!table.TryGetPrice(fsym, now, out price)) return Error("Unknown coin");
                    json.Append(json.Length == 0 ? "{\"" : ",\"").Append(fsym);
                    json.Append("\":{\"USD\":").Append(Number(price)).Append('}');
                }
                status = 200;
                return json.Append('}').ToString();
            }

            long period;
            if (path == "/data/histominute") period = 60;
            else if (path == "/data/histohour") period = 3600;
            else return Error("Unknown path");

            var fsymbol = query["fsym"] ?? string.Empty;
            double open;
            if (!table.TryGetPrice(fsymbol, 0, out open)) return Error("Unknown coin");
            if (query["tsym"] != "USD") return Error("Only USD is supported");
            var limit = query["limit"] != null ? long.Parse(query["limit"]) : 1;
            var toTs = query["toTs"] != null ? long.Parse(query["toTs"]) : DateTimeOffset.UtcNow.ToUnixTimeSeconds();

            // limit+1 candles aligned to the period, oldest first, the last one containing toTs.
            var last = toTs - toTs % period;
            var data = new StringBuilder();
            for (long i = 0; i <= limit; i++)
            {
                var time = last - (limit - i) * period;
                table.TryGetPrice(fsymbol, time, out open);
                if (i > 0) data.Append(',');
                data.Append("{\"time\":").Append(time).Append(",\"open\":").Append(Number(open)).Append('}');
            }
            status = 200;
            return "{\"Response\":\"Success\",\"Data\":[" + data + "]}";
        }

        private static string Error(string message)
        {
            return "{\"Response\":\"Error\",\"Message\":\"" + message + "\",\"Data\":[]}";
        }

        private static string Number(double value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        private class PriceTable
        {
            private readonly string file;
            private DateTime loadedWriteTime;
            private Dictionary<string, SortedList<long, double>> rows;

            public PriceTable(string file)
            {
                this.file = file;
            }

            // Price of the latest row with time <= t, else of the earliest row of the coin.
            public bool TryGetPrice(string symbol, long t, out double price)
            {
                lock (this)
                {
                    ReloadIfChanged();
                    SortedList<long, double> coin;
                    price = 0;
                    if (!rows.TryGetValue(symbol, out coin)) return false;
                    price = coin.Values[0];
                    for (var i = 0; i < coin.Count && coin.Keys[i] <= t; i++)
                    {
                        price = coin.Values[i];
                    }
                    return true;
                }
            }

            private void ReloadIfChanged()
            {
                var writeTime = File.GetLastWriteTimeUtc(file);
                if (writeTime == loadedWriteTime) return;
                var fresh = new Dictionary<string, SortedList<long, double>>();
                foreach (var line in File.ReadAllLines(file))
                {
                    var parts = line.Split((char[]) null, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 0 || parts[0].StartsWith("#")) continue;
                    if (!fresh.ContainsKey(parts[1])) fresh[parts[1]] = new SortedList<long, double>();
                    fresh[parts[1]][long.Parse(parts[0])] = double.Parse(parts[2], CultureInfo.InvariantCulture);
                }
                rows = fresh;
                loadedWriteTime = writeTime;
            }
        }
    }
}
