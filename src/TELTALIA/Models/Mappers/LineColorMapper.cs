/*
 * Converts a LineColor to and from its stored text through EnumMapper, using LineColor.None as the
 * fallback default.
 */
namespace TELTALIA.Models.Mappers
{
    public static class LineColorMapper
    {
        public static string ToJsonValue(LineColor color)
        {
            return EnumMapper.ToDbValue(color);
        }

        public static LineColor FromJsonValue(string value)
        {
            return EnumMapper.FromDbValue(value, LineColor.None);
        }
    }
}
