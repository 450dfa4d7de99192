/*
 * Stores articles through the SynchronizationService, so inserts, updates and deletes are logged
 * for synchronization. ArticleMapper converts each Article to and from its queryable row. Reads
 * run SQL through the same service and map the rows back. ClearData uses the package and scene
 * repositories to remove a downloaded article's package, the scenes only that package holds, and
 * the article itself, inside ExecuteInTransactionIfAlreadyExists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SqliteExtensions.Synchronization;
using TELTALIA.Models;
using TELTALIA.Models.Mappers;

namespace TELTALIA.DataAccess
{
    using Queryable = TELTALIA.Models.Queryable;

    /// <summary>
    /// Articles downloaded from the store or a portal; an article has the id of its package.
    /// </summary>
    public class ArticleRepository : IArticleRepository
    {
        private SynchronizationService _syncService;
        private IPackageRepository _packageRepository;
        private ISceneRepository _sceneRepository;
        private ArticleMapper _mapper;

        public ArticleRepository(SynchronizationService syncService, IPackageRepository packageRepository, ISceneRepository sceneRepository)
        {
            _syncService = syncService;
            _packageRepository = packageRepository;
            _sceneRepository = sceneRepository;
            _mapper = new ArticleMapper();
        }

        public void Add(Article article)
        {
            _syncService.Insert(_mapper.ToQueryable(article));
        }

        public Article GetById(Guid id)
        {
            return query("SELECT * FROM Article WHERE id = @id", new { id = id.ToString() }).FirstOrDefault();
        }

        public Article GetByUid(long uid)
        {
            return GetById(ArticleMapper.UidToId(uid));
        }

        public void Update(Article scene)
        {
            _syncService.Update(_mapper.ToQueryable(scene));
        }

        public void Remove(Article scene)
        {
            _syncService.Delete(_mapper.ToQueryable(scene));
        }

        /// <summary>
        /// Removes the downloaded article: its package, the drills in no other package and the article itself.
        /// </summary>
        public void ClearData(long uid)
        {
            // The package and the article are both read before the transaction starts. Either may
            // be null when nothing was downloaded for the uid, and each part is removed only if it
            // is present.
            var package = _packageRepository.GetByUid(uid);
            var article = GetByUid(uid);
            _syncService.ExecuteInTransactionIfAlreadyExists(transaction =>
            {
                if (package != null)
                {
                    // ToList runs the scene query before Remove(package) below, while the package
                    // and its scene links still exist.
                    _sceneRepository.Save(null, null, _packageRepository.GetScenesLocatedOnlyInPackage(package).ToList());
                    _packageRepository.Remove(package);
                }
                if (article != null)
                {
                    Remove(article);
                }
            });
        }

        public IEnumerable<Article> GetAll()
        {
            return query("SELECT * FROM Article", null);
        }

        public Package GetPackage(Article article)
        {
            // The subquery picks the article's package_id. The result is null when the article row
            // or its package is missing.
            return _syncService.Query<Queryable.Package>("SELECT * FROM Package WHERE id = (SELECT package_id FROM Article WHERE id = @id)", new { id = article.Id.ToString() })
                .Select(x => new PackageMapper().ToEntity(x)).FirstOrDefault();
        }

        public IEnumerable<Article> GetArticlesContainingScene(Scene scene)
        {
            return query("SELECT * FROM Article WHERE id IN (SELECT article_id FROM SceneInArticle WHERE scene_id = @scene_id)", new { scene_id = scene.Id.ToString() });
        }

        public IEnumerable<Article> GetAllInOrganisations(List<int> organisationsUids)
        {
            // Uids are written into the SQL text as integers: for example, [3, 7] gives IN (3,7).
            // An empty list gives IN (), which SQLite accepts and which matches nothing.
            return query("SELECT * FROM Article WHERE organisation_uid IN (" + string.Join(",", organisationsUids.Select(x => x.ToString()).ToArray()) + ")", null);
        }

        private List<Article> query(string sql, object parameters)
        {
            // A null parameter object is replaced with an empty object, so the service always
            // receives a non-null value. The mapped results are materialised into a list.
            return _syncService.Query<Queryable.Article>(sql, parameters ?? new object()).Select(x => _mapper.ToEntity(x)).ToList();
        }
    }
}
