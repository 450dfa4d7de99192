/*
 * Rebuilds ScenesInPackage as SceneInPackage, replacing the integer scene and package ids with
 * uuids taken from the _Scenes and _Packages staging tables, so it depends on both of those
 * migrations.
 */
using TELTALIA.Models.Mappers;
using Mono.Data.Sqlite;
using SqliteExtensions.DataMigration;

namespace Assets.Manager.Data_migration
{
	[ScriptId("53c0d4bb-b74a-4a8f-b575-babfc654ed7a")]
	[ScriptOrder(46)]
	public class PrepareSceneInPackageForSynchronization : IDataMigrationScript
	{
		public void Migrate(SqliteCommand cmd)
		{
			// The INNER JOINs drop any link whose scene or package has no staging row. Duplicates
			// are then removed by (scene_uuid, package_uuid), keeping the lowest id, so a scene
			// listed twice in one package at inner orders 1 and 3 keeps only the entry with the
			// smaller id.
			cmd.CommandText = @"
                CREATE TABLE _ScenesInPackage ( id INTEGER, scene_id INTEGER, package_id INTEGER, 
					scene_uuid TEXT, package_uuid TEXT, minutes INTEGER, innerOrder INTEGER);

                INSERT INTO _ScenesInPackage 
                SELECT 
                    sip.id as id,
                    s.id as scene_id,
                    p.id as package_id,
                    s.uuid as scene_uuid,
                    p.uuid as package_uuid,
					sip.minutes,
					sip.innerOrder
                FROM ScenesInPackage sip
                INNER JOIN _Scenes s ON s.id = sip.scene_id
                INNER JOIN _Packages p ON p.id = sip.package_id;

                DELETE FROM _ScenesInPackage
                WHERE id NOT IN (
                    SELECT MIN (id)
                    FROM _ScenesInPackage
                    GROUP BY scene_uuid, package_uuid
                );

                DROP TABLE ScenesInPackage;

                CREATE TABLE SceneInPackage (scene_id TEXT NOT NULL COLLATE NOCASE, package_id TEXT NOT NULL COLLATE NOCASE, minutes INTEGER, inner_order INTEGER, 
                    FOREIGN KEY (scene_id) REFERENCES Scene(id),
                    FOREIGN KEY (package_id) REFERENCES Package(id),
                    UNIQUE(scene_id, package_id, inner_order));

                INSERT INTO SceneInPackage SELECT  scene_uuid as scene_id, package_uuid as package_id, minutes, innerOrder as inner_order FROM _ScenesInPackage;
            ";
			cmd.ExecuteNonQuery();
		}
	}
}
