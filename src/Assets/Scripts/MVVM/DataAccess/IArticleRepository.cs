/*
 * Declares storage operations for Article objects, which can be looked up by Guid id or by long
 * uid, plus queries relating articles to packages, scenes and lists of organisation uids.
 */
using TELTALIA.Models;
using System;
using System.Collections.Generic;

namespace TELTALIA.DataAccess
{
    public interface IArticleRepository
    {
        void Add(Article article);
        Article GetById(Guid id);
        Article GetByUid(long uid);
        void Update(Article scene);
        void Remove(Article scene);
        void ClearData(long uid);
        IEnumerable<Article> GetAll();
        Package GetPackage(Article article);
        IEnumerable<Article> GetArticlesContainingScene(Scene scene);
        IEnumerable<Article> GetAllInOrganisations(List<int> organisationsUids);
    }
}
