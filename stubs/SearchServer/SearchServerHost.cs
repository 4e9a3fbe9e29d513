// Stand-in for the search, recommendation and store servers: listens on 127.0.0.1 (a free port) and
// answers each GET from its catalogue (search_catalogue.json beside this assembly, plus the items a test adds),
// filtered by the request's values: "/search?keyword=" the results whose titles hold a word of the
// keyword, "/autocomplete?keyword=" the title words that start with it, "/recommend?group=" the
// recommendation items (those with a "group") by group, "/domains" the result types, and the store's
// "…/detail/<app id>" and "…/categories/<category>/apps" the app of that id or the apps of that category (the "page"
// of "perpage" apps, with the category's totalCount); the store's lists from the apps' "lists" (and "countries", matched
// against the request's countrycode): "…/dynamic/<list>/apps" one page {page, items} of that list or category,
// "…/accelerator/<list>" that list, "…/v1/categories/apps" the apps by category ("applimit", "sort=popularity");
// "…/categories/home" the rows of the items with a "store_row" (a GENRE row with no items: the apps' categories, a GROUPCONTENT
// row the recommendation groups), then the apps by category (as "apps" and "items"); "…/digitalcopyright" the item's "copyright" notice; a catalogue file ("file_path") its
// "…/detail/<app id>" (its "…/iap": the app's in-app items) and "…/categories/<category>/apps" (or "…/dynamic/<category>/apps") the app of
// that id or the apps of that category (the "page" of "perpage" apps, with the category's totalCount), "…/categories/home" the rows of the items with a "store_row",
// then the apps by category; "…/closed/beta/detail?activationcode=" and "…/closed/beta/review/<app id>" the app whose
// "beta" has that code or target group tag, "…/beta/terms" the item's "betaTerms", "…/supported/apps?appids=" the released
// versions; "…/digitalcopyright" the item's "copyright" notice; at a path with no computed answer, a catalogue image
// ("file_path" ending .png/.jpg/.jpeg) its "file_content". Other paths: 404. A category's page holding an app marked
// "unavailable" answers 503 with the store's error (code 503).
// It keeps each request line it got.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace SearchServer
{
    public sealed class SearchServerHost : IDisposable
    {
        private readonly TcpListener listener;
        private readonly List<JsonObject> items;
        private readonly List<string> requests = new List<string>();
        private static readonly JsonObject Unavailable = new JsonObject { ["rsp"] = new JsonObject { ["stat"] = "fail", ["err"] = new JsonObject { ["code"] = "503" } } };

        private SearchServerHost(IEnumerable<string> added)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "search_catalogue.json");
            if (!File.Exists(file)) file = Path.Combine(Path.GetDirectoryName(typeof(SearchServerHost).Assembly.Location), "search_catalogue.json");
            items = JsonNode.Parse(File.ReadAllText(file))["items"].AsArray().Select(i => i.AsObject()).ToList();
            items.AddRange(added.Select(text => JsonNode.Parse(text).AsObject()));
            listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>Starts a server on the catalogue and the given items (each the JSON of one item, as in search_catalogue.json).</summary>
        public static SearchServerHost Start(params string[] items) => new SearchServerHost(items);

        /// <summary>The address to give the program, for example "http://127.0.0.1:40123".</summary>
        public string Url => "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;

        /// <summary>The request lines received so far, for example "GET /search?keyword=news HTTP/1.1".</summary>
        public List<string> Requests
        {
            get { lock (requests) { return new List<string>(requests); } }
        }

        private void Serve()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); } catch (Exception) { return; }
                new Thread(() =>
                {
                    using (client)
                    {
                        try { Answer(client.GetStream()); } catch (IOException) { }
                    }
                }) { IsBackground = true }.Start();
            }
        }

        private void Answer(NetworkStream stream)
        {
            var reader = new StreamReader(stream, Encoding.ASCII);
            string requestLine = reader.ReadLine() ?? "";
            string line;
            while (!string.IsNullOrEmpty(line = reader.ReadLine()))
            {
            }
            lock (requests)
            {
                requests.Add(requestLine);
            }
            string[] parts = requestLine.Split(' ');
            string target = parts.Length > 1 ? parts[1] : "";
            int q = target.IndexOf('?');
            string path = q < 0 ? target : target.Substring(0, q);
            var query = new Dictionary<string, string>();
            foreach (string pair in (q < 0 ? "" : target.Substring(q + 1)).Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                query[Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
            }
            JsonNode answer = Compute(path, query);
            // A file of the catalogue ({"file_path": …, "file_content": …}, an image a tile loads) is sent as it is, where no answer is computed.
            JsonObject file = answer != null ? null : items.FirstOrDefault(i => Text(i, "file_path") == path && Path.GetExtension(path) is ".png" or ".jpg" or ".jpeg");
            if (file != null) answer = file["file_content"]?.DeepClone();
            byte[] body = Encoding.UTF8.GetBytes(answer == null ? "{}" : file != null ? Text(file, "file_content") : answer.ToJsonString());
            string status = answer == null ? "404 Not Found" : answer == Unavailable ? "503 Service Unavailable" : "200 OK";
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(body, 0, body.Length);
            stream.Flush();
        }

        /// <summary>The values of the "title" members anywhere in the node.</summary>
        private static IEnumerable<string> Titles(JsonNode node)
        {
            if (node is JsonObject o)
            {
                foreach (var member in o)
                {
                    if (member.Key == "title" && member.Value is JsonValue v && v.TryGetValue(out string title)) yield return title;
                    foreach (string inner in Titles(member.Value)) yield return inner;
                }
            }
            else if (node is JsonArray a)
            {
                foreach (JsonNode element in a)
                {
                    foreach (string inner in Titles(element)) yield return inner;
                }
            }
        }

        private static string[] Words(string text) => text.ToLowerInvariant().Split(new[] { ' ', '\t', ',', '.', '-', ':' }, StringSplitOptions.RemoveEmptyEntries);

        private static string Text(JsonNode node, string key) => node?[key] is JsonValue v && v.TryGetValue(out string s) ? s : "";

        private List<JsonObject> Apps() => items.Where(i => i["app_info"] is JsonObject).Select(i => i["app_info"].AsObject()).ToList();

        /// <summary>The apps offered in the request's country ("countries", when an app names them), on the
        /// store list of that name ("lists"), or all of them for none.</summary>
        private List<JsonObject> Listed(Dictionary<string, string> query, string list)
        {
            string country = query.GetValueOrDefault("countrycode") ?? "";
            return Apps().Where(a => (a["countries"] is not JsonArray c || c.Any(n => n.GetValue<string>() == country))
                && (list == null || (a["lists"] is JsonArray l && l.Any(n => n.GetValue<string>() == list)))).ToList();
        }

        private static JsonObject Store(string member, JsonNode value) => new JsonObject { ["rsp"] = new JsonObject { ["stat"] = "ok", ["err"] = null, [member] = value } };

        private static JsonArray Copies(IEnumerable<JsonNode> nodes) => new JsonArray(nodes.Select(n => n.DeepClone()).ToArray());

        private JsonNode Compute(string path, Dictionary<string, string> query)
        {
            query.TryGetValue("keyword", out string keyword);
            string[] wanted = Words(keyword ?? "");
            List<JsonObject> results = items.Where(i => i["group"] == null).ToList();
            string[] segments = path.Trim('/').Split('/');
            if (path == "/search")
            {
                var found = results.Where(i => Titles(i).Any(t => wanted.Any(w => t.ToLowerInvariant().Contains(w)))).ToList();
                return new JsonObject
                {
                    ["rsp"] = new JsonObject
                    {
                        ["uuid"] = "u-" + (keyword ?? "").GetHashCode().ToString("x"),
                        ["categories"] = new JsonArray(found.Select(i => (JsonNode)Text(i, "type")).Distinct().ToArray()),
                        ["tvcontent"] = Copies(found),
                    },
                };
            }
            if (path == "/autocomplete")
            {
                string typed = (keyword ?? "").ToLowerInvariant();
                var words = items.SelectMany(Titles).SelectMany(Words).Where(w => typed.Length > 0 && w.StartsWith(typed, StringComparison.Ordinal)).Distinct().OrderBy(w => w.Length);
                return new JsonObject { ["keywords"] = new JsonArray(words.Select(w => (JsonNode)w).ToArray()) };
            }
            if (path == "/recommend")
            {
                query.TryGetValue("group", out string tag);
                var groups = items.Where(i => i["group"] != null && (string.IsNullOrEmpty(tag) || Text(i, "group_tag") == tag)).GroupBy(i => Text(i, "group"));
                var list = new JsonArray();
                foreach (var group in groups)
                {
                    var entries = new JsonArray();
                    foreach (JsonObject item in group)
                    {
                        var detail = item.DeepClone().AsObject();
                        detail.Remove("group");
                        detail.Remove("group_tag");
                        entries.Add(new JsonObject { ["content_detail"] = detail });
                    }
                    list.Add(new JsonObject { ["group_title"] = group.Key, ["group_tag"] = Text(group.First(), "group_tag"), ["items"] = entries });
                }
                return new JsonObject { ["data"] = new JsonObject { ["rsp"] = new JsonObject { ["payload"] = new JsonObject { ["groups"] = list } } } };
            }
            if (path == "/domains")
            {
                return new JsonObject { ["categories"] = new JsonArray(results.Select(i => Text(i, "type")).Distinct().Select(t => (JsonNode)new JsonObject { ["name"] = t }).ToArray()) };
            }
            if (segments.Length >= 2 && segments[segments.Length - 2] == "detail")
            {
                JsonObject app = Apps().FirstOrDefault(a => Text(a, "id") == segments[segments.Length - 1]);
                return app == null ? null : Store("app", app.DeepClone());
            }
            if (segments.Length >= 3 && segments[segments.Length - 3] == "detail" && segments[segments.Length - 1] == "iap")
            {
                // The store's in-app items of an app: the catalogue app's "IapProductDetails".
                JsonObject app = Apps().FirstOrDefault(a => Text(a, "id") == segments[segments.Length - 2]);
                if (app?["IapProductDetails"] is not JsonArray products) return null;
                JsonObject answer = Store("IapProductDetails", products.DeepClone());
                answer["rsp"]["IapTotalCount"] = products.Count.ToString();
                return answer;
            }
            // Beta tests: an app's "beta" member holds its activation code, target group tag, guide, review URL and token.
            if (path.EndsWith("/closed/beta/detail", StringComparison.Ordinal) || segments.Length >= 2 && segments[segments.Length - 2] == "review" && path.Contains("/closed/beta/"))
            {
                bool review = !path.EndsWith("/detail", StringComparison.Ordinal);
                JsonObject app = Apps().FirstOrDefault(a => a["beta"] is JsonObject beta && (review
                    ? Text(a, "id") == segments[segments.Length - 1] && Text(beta, "betaTargetGroupTag") == query.GetValueOrDefault("betatargetgrouptag")
                    : Text(beta, "activationcode") == query.GetValueOrDefault("activationcode")));
                if (app == null) return new JsonObject { ["rsp"] = new JsonObject { ["stat"] = "fail", ["err"] = new JsonObject { ["code"] = "400" } } };
                JsonObject beta = app["beta"].AsObject();
                if (review)
                {
                    JsonObject answer = Store("appReviewURL", Text(beta, "appReviewURL"));
                    answer["rsp"]["tkn"] = Text(beta, "tkn");
                    return answer;
                }
                return Store("app", new JsonObject { ["id"] = Text(app, "id"), ["version"] = Text(app, "version"), ["betaTargetGroupTag"] = Text(beta, "betaTargetGroupTag"),
                    ["betaAppGuide"] = Text(beta, "betaAppGuide"), ["builtinApp"] = Text(beta, "builtinApp") == "" ? "N" : Text(beta, "builtinApp") });
            }
            if (path.EndsWith("/beta/terms", StringComparison.Ordinal))
            {
                JsonObject terms = items.Select(i => i["betaTerms"] as JsonObject).FirstOrDefault(t => t != null);
                return terms == null ? null : Store("betaTerms", terms.DeepClone());
            }
            if (path.EndsWith("/supported/apps", StringComparison.Ordinal))
            {
                // The released version of each app asked for ("appids"), where the catalogue has it.
                string[] ids = query.GetValueOrDefault("appids", "").Split(',');
                return Store("apps", new JsonArray(ids.Select(id => (JsonNode)new JsonObject
                {
                    ["id"] = id,
                    ["support"] = Apps().Any(a => Text(a, "id") == id && Text(a, "version") != "") ? "true" : "false",
                    ["version"] = Text(Apps().FirstOrDefault(a => Text(a, "id") == id), "version"),
                }).ToArray()));
            }
            if (path.EndsWith("/digitalcopyright", StringComparison.Ordinal))
            {
                // The store's copyright notice: the catalogue item's "copyright" (title, contentText).
                JsonObject notice = items.Select(i => i["copyright"] as JsonObject).FirstOrDefault(c => c != null);
                if (notice == null) return null;
                JsonObject answer = Store("stat", "ok");
                foreach (var pair in notice) answer["rsp"][pair.Key] = pair.Value.DeepClone();
                return answer;
            }
            if (path.EndsWith("/categories/home", StringComparison.Ordinal))
            {
                var categories = Apps().GroupBy(a => Text(a, "category")).Select(g => (JsonNode)new JsonObject
                {
                    ["id"] = g.Key,
                    ["type"] = "APPLIST",
                    ["title"] = g.Key,
                    ["apps"] = Copies(g),
                    ["items"] = Copies(g),
                });
                // Rows of other kinds (the downloaded apps' row "EMPTY", promoted apps…) come first, as the catalogue gives them.
                var rows = items.Where(i => i["store_row"] is JsonObject).Select(i => i["store_row"].DeepClone()).ToList();
                foreach (JsonObject row in rows)
                {
                    // A genre row given with no items lists the apps' categories (the image: the catalogue's file "/genre/<category>.png");
                    // a group content row the recommendation groups (the image: the group's first poster).
                    if (row["items"] != null) continue;
                    if (Text(row, "id") == "GENRE") row["items"] = new JsonArray(Apps().Select(a => Text(a, "category")).Distinct().Select(c => (JsonNode)new JsonObject
                    {
                        ["categoryId"] = c, ["title"] = c, ["subtitle"] = Apps().Count(a => Text(a, "category") == c) + " apps", ["thumbnail"] = Url + "/genre/" + c.ToLowerInvariant() + ".png",
                    }).ToArray());
                    if (Text(row, "id") == "GROUPCONTENT") row["items"] = new JsonArray(items.Where(i => i["group"] != null).GroupBy(i => Text(i, "group")).Select(g => (JsonNode)new JsonObject
                    {
                        ["categoryId"] = Text(g.First(), "group_tag"), ["title"] = g.Key, ["subtitle"] = g.Count() + " " + Text(g.First(), "type"),
                        ["thumbnail"] = g.First()["poster"]?["images"]?["url"]?.DeepClone(),
                    }).ToArray());
                }
                return Store("categories", new JsonArray(rows.Concat(categories).ToArray()));
            }
            if (segments.Length >= 2 && segments[segments.Length - 2] == "accelerator")
            {
                // A first-screen list ("…/accelerator/APPS"): the apps whose "lists" name it, with its title.
                JsonObject answer = Store("apps", Copies(Listed(query, segments[segments.Length - 1])));
                answer["rsp"]["title"] = segments[segments.Length - 1];
                return answer;
            }
            if (segments.Length >= 3 && segments[segments.Length - 3] == "dynamic" && segments[segments.Length - 1] == "apps")
            {
                // A dynamic list ("…/dynamic/EDITORSCHOICE/apps"): the apps of that category or whose "lists" name it,
                // the "page" of "perpage" apps as one page {page, items}.
                string list = segments[segments.Length - 2];
                var listed = Listed(query, list).Concat(Listed(query, null).Where(a => Text(a, "category") == list)).Distinct().ToList();
                int.TryParse(query.GetValueOrDefault("page"), out int page);
                int.TryParse(query.GetValueOrDefault("perpage"), out int perPage);
                var shown = perPage > 0 ? listed.Skip(Math.Max(page - 1, 0) * perPage).Take(perPage) : listed;
                var onePage = new JsonObject { ["page"] = Math.Max(page, 1).ToString(), ["totalCount"] = listed.Count.ToString(), ["items"] = Copies(shown) };
                return Store("apps", new JsonArray(onePage));
            }
            if (path.EndsWith("/v1/categories/apps", StringComparison.Ordinal))
            {
                // The apps by category (the recommendation row): each category's first "applimit" apps, the most
                // "popularity" first when "sort=popularity".
                int.TryParse(query.GetValueOrDefault("applimit"), out int limit);
                var categories = Listed(query, null).GroupBy(a => Text(a, "category")).Select(g => (JsonNode)new JsonObject
                {
                    ["id"] = g.Key,
                    ["title"] = g.Key,
                    ["apps"] = Copies((query.GetValueOrDefault("sort") == "popularity" ? g.OrderByDescending(a => a["popularity"]?.GetValue<int>() ?? 0) : g.AsEnumerable())
                        .Take(limit > 0 ? limit : int.MaxValue)),
                });
                return Store("categories", new JsonArray(categories.ToArray()));
            }
            if (segments.Length >= 3 && segments[segments.Length - 1] == "apps" && segments[segments.Length - 3] == "categories")
            {
                string category = segments[segments.Length - 2];
                var inCategory = Apps().Where(a => Text(a, "category") == category).ToList();
                // A page of "perpage" apps ("page" counts from 1) when the request names them.
                int.TryParse(query.GetValueOrDefault("page"), out int page);
                int.TryParse(query.GetValueOrDefault("perpage"), out int perPage);
                var shown = perPage > 0 ? inCategory.Skip(Math.Max(page - 1, 0) * perPage).Take(perPage) : inCategory;
                if (shown.Any(a => a["unavailable"] != null)) return Unavailable;
                JsonObject answer = Store("apps", Copies(shown));
                answer["rsp"]["category"] = new JsonObject { ["id"] = category, ["title"] = category, ["totalCount"] = inCategory.Count.ToString() };
                return answer;
            }
            return null;
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
