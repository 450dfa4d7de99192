/*
 * A button control that adds a registered Icon dependency property holding a Geometry, defaulting
 * to null.
 */
using Noesis;

namespace NoesisExtensions.Controls
{
  public class ButtonWithIcon : Button
  {
    public static DependencyProperty IconProperty = DependencyProperty.Register(
      "Icon",
      typeof(Geometry),
      typeof(ButtonWithIcon),
      new FrameworkPropertyMetadata((Geometry)null));
  }
}
