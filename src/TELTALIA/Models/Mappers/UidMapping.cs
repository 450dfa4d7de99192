using System;

namespace TELTALIA.Models.Mappers
{
    /// <summary>
    /// Id of an entity known to the server by a uid (a bought package or drill, an article, a received file):
    /// 8 zero bytes and the uid, e.g. uid 5 is 00000000-0000-0000-0000-000000000005. Every client gets the same id,
    /// and the uid can be read back from it. A random id never starts with 8 zero bytes (its version digit is 4).
    /// </summary>
    public static class UidMapping
    {
        public static Guid UidToId(long uid)
        {
            var bytes = new byte[16];
            for (int i = 0; i < 8; i++)
            {
                bytes[15 - i] = (byte)(uid >> (8 * i));
            }
            return new Guid(bytes);
        }

        /// <summary>
        /// The uid the id was made from, 0 for an id not made from a uid.
        /// </summary>
        public static long IdToUid(Guid id)
        {
            var bytes = id.ToByteArray();
            long uid = 0;
            for (int i = 0; i < 16; i++)
            {
                if (i < 8 && bytes[i] != 0)
                {
                    return 0;
                }
                uid = (uid << 8) | bytes[i];
            }
            return uid;
        }
    }
}
