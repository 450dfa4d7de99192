/*
 * Converts articles to and from their stored rows. GroupId, ProductionReady, FastSpringUrl,
 * GoogleId, AppleId and Author are neither written by ToQueryable nor set by ToEntity, so a round
 * trip loses them.
 */
using System;
using GALLANIX;

namespace TELTALIA.Models.Mappers
{
    using Queryable = TELTALIA.Models.Queryable;

    /// <summary>
    /// An article has the id of its package (both made from the uid). Levels and preview urls are stored joined by ';',
    /// dates as unix seconds.
    /// </summary>
    public class ArticleMapper : IEntityMapper<Article, Queryable.Article>
    {
        public static Guid UidToId(long uid)
        {
            return UidMapping.UidToId(uid);
        }

        public Article ToEntity(Queryable.Article queryable)
        {
            // Uid is recovered from the row id with IdToUid. Article.Id is computed back from Uid,
            // so the entity's Id equals the row id as long as the two UidMapping calls invert each
            // other.
            return new Article
            {
                Uid = UidMapping.IdToUid(new Guid(queryable.id)),
                OrganisationUid = queryable.organisation_uid,
                Name = queryable.name,
                Description = queryable.description,
                ThumbnailUrl = queryable.thumbnail_url,
                PreviewUrl = split(queryable.preview_url),
                Levels = split(queryable.levels),
                AnimationCount = queryable.animation_count,
                PictureCount = queryable.picture_count,
                VideoCount = queryable.video_count,
                Created = DateTimeHelper.FromUnixTimeStampToUtcTime(queryable.created),
                LastUpdated = DateTimeHelper.FromUnixTimeStampToUtcTime(queryable.last_updated),
                Bought = queryable.bought != 0,
                Price = (float)queryable.price
            };
        }

        public Queryable.Article ToQueryable(Article article)
        {
            return new Queryable.Article
            {
                id = article.Id.ToString(),
                package_id = article.Id.ToString(),
                organisation_uid = article.OrganisationUid,
                name = article.Name,
                description = article.Description,
                thumbnail_url = article.ThumbnailUrl,
                preview_url = article.PreviewUrl == null ? null : string.Join(";", article.PreviewUrl),
                levels = article.Levels == null ? null : string.Join(";", article.Levels),
                animation_count = article.AnimationCount,
                picture_count = article.PictureCount,
                video_count = article.VideoCount,
                created = article.Created.ToUnixTimeStampFromUtc(),
                last_updated = article.LastUpdated.ToUnixTimeStampFromUtc(),
                bought = article.Bought ? 1 : 0,
                price = article.Price
            };
        }

        private static string[] split(string value)
        {
            // Null or empty gives an empty array rather than an array holding one empty string, so
            // a null array written as null reads back as an empty array.
            return string.IsNullOrEmpty(value) ? new string[0] : value.Split(';');
        }
    }
}
