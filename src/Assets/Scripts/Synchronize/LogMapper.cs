/*
 * Converts log entries between the Log entity and the flat QueryableLog row form. The Guid Id
 * becomes a string, the LogType an int, and EntityType a name produced by LogHelper. Data becomes
 * JSON text through the injected serializer.
 */
using SqliteExtensions.Utilities;
using SqliteExtensions.Logging;

using System;

namespace SqliteExtensions.Synchronization
{
	public class LogMapper
	{
		IJsonSerializer _jsonSerializer;

		public LogMapper(IJsonSerializer jsonSerializer)
		{
			_jsonSerializer = jsonSerializer;
		}

		public Log ToEntity(QueryableLog queryable)
		{
			var entity = new Log();

			entity.OrderNumber = queryable.OrderNumber;
			// new Guid throws FormatException when the stored Id is not a valid Guid string.
			entity.Id = new Guid(queryable.Id);
			entity.Type = (LogType)queryable.Type;
			entity.CreationDate = queryable.CreationDate;
			entity.EntityType = LogHelper.GetEntityTypeFromString(queryable.EntityType);
			entity.EntityKey = queryable.EntityKey;
			entity.TableName = queryable.TableName;
			// Deserializing uses entity.EntityType, so EntityType must be set before this line.
			entity.Data = _jsonSerializer.Deserialize(queryable.Data, entity.EntityType);

			return entity;
		}

		public QueryableLog ToQueryable(Log entity)
		{
			return new QueryableLog
			{
				OrderNumber = entity.OrderNumber,
				Id = entity.Id.ToString(),
				Type = (int)entity.Type,
				CreationDate = entity.CreationDate,
				EntityType = LogHelper.GetEntityName(entity.EntityType),
				EntityKey = entity.EntityKey,
				TableName = entity.TableName,
				Data = _jsonSerializer.Serialize(entity.Data)
			};
		}
	}
}
