// Replacement of the TELTALIA app server: the drill store and organisation portal that ShopService calls.
// Articles are what members published (create, then update with their uploaded scenes); the drill store lists
// the production-ready articles of organisation 1. A package download is put together from the article's scenes.
// Purchases answer unpaid.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace TELTALIA.Server
{
    public class ShopEndpoints : IServerArea
    {
        private Accounts _accounts;
        private readonly List<JObject> _articles = new List<JObject>();
        private readonly Dictionary<long, byte[]> _sceneArchives = new Dictionary<long, byte[]>();
        private readonly Dictionary<long, JObject> _scenes = new Dictionary<long, JObject>();

        public void Register(ServerRoutes routes)
        {
            _accounts = routes.Shared<Accounts>();
            routes.Add("GET", "/app/articles/shop", drillStore);
            routes.Add("GET", "/app/articles/shop/player", drillStore);
            routes.Add("GET", "/app/organisation/{id}/articles-grouped", grouped);
            routes.Add("PUT", "/app/article/create", create);
            routes.Add("POST", "/app/article", update);
            routes.Add("POST", "/app/organisation/{organisation}/user/{user}/scene/upload", uploadScene);
            routes.Add("GET", "/app/teltalia/1/shop/scene/download/{uid}", r => _sceneArchives.TryGetValue(long.Parse(r.RouteValues["uid"]), out var zip)
                ? new ServerResponse { ContentType = "application/zip", Body = zip } : ServerResponse.Error(404, "Scene with uid " + r.RouteValues["uid"] + " does not exists"));
            routes.Add("GET", "/app/teltalia/1/shop/package/download/{uid}", downloadPackage);
            routes.Add("POST", "/app/purchase/{store}/{kind}", purchase);
            routes.Add("GET", "/app/organisations", r => ServerResponse.Json((_accounts.Find(r.User)?.Organisations.Keys ?? Enumerable.Empty<int>())
                .Select(id => new JObject { { "id", id }, { "name", Accounts.OrganisationName(id) } })));
            routes.Add("GET", "/app/tags/{organisation}", r => ServerResponse.Json(_scenes.Where(s => (int)s.Value["portalId"] == int.Parse(r.RouteValues["organisation"]))
                .SelectMany(s => s.Value["tags"].Select(t => (string)t)).Distinct().Select(t => new JObject { { "name", t } })));
        }

        private ServerResponse drillStore(ServerRequest request)
        {
            return ServerResponse.Json(_articles.Where(a => (int)a["organisationId"] == 1 && (bool)a["productionReady"]).Select(a => view(a, request)));
        }

        private ServerResponse create(ServerRequest request)
        {
            var body = JObject.Parse(request.Body);
            var author = _accounts.Find(request.User);
            var id = _articles.Count + 1L;
            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var article = new JObject
            {
                { "id", id }, { "name", body["name"] }, { "organisationId", body["organisationId"] }, { "description", "" }, { "keypoints", "" }, { "thumbnail", null },
                { "levels", new JArray() }, { "previews", new JArray() }, { "scenes", new JArray() }, { "groupId", null },
                { "fastSpringUrl", null }, { "googleId", "article-" + id }, { "appleId", "article-" + id },
                { "author", new JObject { { "id", author?.Id ?? 0 }, { "name", author?.Email ?? request.User }, { "biography", "" } } },
                { "created", now }, { "updated", now }, { "price", null }, { "bought", false }, { "productionReady", false }
            };
            _articles.Add(article);
            return ServerResponse.Json(view(article, request));
        }

        // Publishes the package's content (name, texts, group, scenes with minutes, production ready) into its article;
        // the store's operator sets its price the same way (the app sends none).
        private ServerResponse update(ServerRequest request)
        {
            var package = (JObject)JObject.Parse(request.Body)["article"];
            var article = _articles.FirstOrDefault(a => (string)a["id"] == (string)package["uid"]);
            if (article == null)
            {
                return ServerResponse.Error(404, "Article with id " + package["uid"] + " does not exists");
            }
            var missing = package["scenes"].Select(s => (long)s["uid"]).FirstOrDefault(uid => !_scenes.ContainsKey(uid));
            if (missing != 0)
            {
                return ServerResponse.Error(404, "Scene with uid " + missing + " does not exists");
            }
            foreach (var key in new[] { "name", "description", "keypoints", "scenes", "productionReady", "groupId", "price" })
            {
                if (package[key] != null)
                {
                    article[key] = package[key];
                }
            }
            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            article["updated"] = now;
            return ServerResponse.Json(new JObject { { "epochSecond", now } });
        }

        // Keeps the scene archive (a HockeyArchive with one scene) with the uid it assigns and the organisation it was uploaded to
        // (portalId) in it, as the scene download hands it back; an archive of a kept scene replaces it. Answers the scene's uid.
        private ServerResponse uploadScene(ServerRequest request)
        {
            var stored = new MemoryStream();
            stored.Write(request.Data, 0, request.Data.Length);
            JObject scene;
            long uid;
            using (var archive = new ZipArchive(stored, ZipArchiveMode.Update, true))
            {
                var details = JObject.Parse(read(archive, "details.json"));
                scene = (JObject)details["scene"];
                uid = long.TryParse((string)scene["uid"], out var kept) && _scenes.ContainsKey(kept) ? kept : 1000L + _scenes.Count + 1;
                scene["uid"] = uid.ToString();
                scene["portalId"] = int.Parse(request.RouteValues["organisation"]);
                archive.GetEntry("details.json").Delete();
                using (var writer = new StreamWriter(archive.CreateEntry("details.json").Open()))
                {
                    writer.Write(details.ToString());
                }
            }
            _scenes[uid] = scene;
            _sceneArchives[uid] = stored.ToArray();
            return new ServerResponse { ContentType = "text/plain", Body = Encoding.UTF8.GetBytes(uid.ToString()) };
        }

        // A HockeyArchive of the package: details.json with the scenes as uploaded (their files renamed by uid) and their files.
        private ServerResponse downloadPackage(ServerRequest request)
        {
            var article = _articles.FirstOrDefault(a => (string)a["id"] == request.RouteValues["uid"]);
            if (article == null)
            {
                return ServerResponse.Error(404, "Article with id " + request.RouteValues["uid"] + " does not exists");
            }
            if (article["price"].Type != JTokenType.Null && (double)article["price"] > 0)
            {
                return ServerResponse.Error(403, "Article " + article["id"] + " is not bought");
            }
            var output = new MemoryStream();
            using (var zip = new ZipArchive(output, ZipArchiveMode.Create))
            {
                var scenes = new JArray();
                foreach (var sceneInArticle in article["scenes"])
                {
                    var uid = (long)sceneInArticle["uid"];
                    var scene = (JObject)_scenes[uid].DeepClone();
                    scene["uid"] = uid.ToString();
                    scene["minutes"] = sceneInArticle["minutes"];
                    using (var sceneArchive = new ZipArchive(new MemoryStream(_sceneArchives[uid])))
                    {
                        foreach (var path in new[] { "filePath", "previewPath", "audioPath" }.Where(p => scene[p] != null && scene[p].Type != JTokenType.Null))
                        {
                            var name = uid + "-" + (string)scene[path];
                            using (var from = sceneArchive.GetEntry((string)scene[path]).Open())
                            using (var to = zip.CreateEntry(name).Open())
                            {
                                from.CopyTo(to);
                            }
                            scene[path] = name;
                        }
                    }
                    scenes.Add(scene);
                }
                var details = new JObject { { "package", new JObject { { "uid", (string)article["id"] }, { "name", article["name"] }, { "description", article["description"] }, { "keypoints", article["keypoints"] }, { "scenes", scenes } } } };
                using (var writer = new StreamWriter(zip.CreateEntry("details.json").Open()))
                {
                    writer.Write(details.ToString());
                }
            }
            return new ServerResponse { ContentType = "application/zip", Body = output.ToArray() };
        }

        private ServerResponse purchase(ServerRequest request)
        {
            return ServerResponse.Error(402, "Payment required: the purchase is not paid");
        }

        private ServerResponse grouped(ServerRequest request)
        {
            var organisation = int.Parse(request.RouteValues["id"]);
            return ServerResponse.Json(_articles.Where(a => (int)a["organisationId"] == organisation).GroupBy(a => (int?)a["groupId"] ?? 0).Select(g => new JObject
            {
                { "type", "GROUP" },
                { "groupInfo", new JObject { { "id", g.Key }, { "name", g.Key == 0 ? "" : "Group " + g.Key } } },
                { "articles", new JArray(g.Select(a => view(a, request))) }
            }));
        }

        // The article with its levels and file counts from its scenes.
        private JObject view(JObject article, ServerRequest request)
        {
            var result = (JObject)article.DeepClone();
            var scenes = article["scenes"].Select(s => _scenes[(long)s["uid"]]).ToList();
            result["levels"] = new JArray(scenes.SelectMany(s => s["levels"].Select(l => (string)l)).Distinct());
            result["files"] = new JObject { { "animations", scenes.Count(s => (string)s["type"] == "ANIMATION") }, { "pictures", scenes.Count(s => (string)s["type"] == "PICTURE") }, { "videos", scenes.Count(s => (string)s["type"] == "VIDEO") } };
            return result;
        }

        private static string read(ZipArchive archive, string name)
        {
            using (var reader = new StreamReader(archive.GetEntry(name).Open()))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
