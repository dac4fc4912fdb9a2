/*
 * Reads positions and angles out of XmlEditorNode content and falls back to a value supplied by
 * the caller whenever the text is missing or cannot be parsed. GetContainedPositionAndOrientation
 * looks for "Position" and "Orientation" children and hands each one to GetContainedVector3 or
 * GetContainedAngle. When a child is absent, the matching ref argument is left unchanged.
 */
using System.Globalization;
using Mogre;
using Seltalia.Util.Data;
using Seltalia.Util.Xml;

namespace Seltalia.Util.Xml
{
  public static class XmlEditorTypeExtensions2
  {
    public static void GetContainedPositionAndOrientation(this XmlEditorNode node, ref Vector3 inOutPosition, ref Mogre.Radian inOutOrientation)
    {
      XmlEditorNode position = node.GetFirstChildNamed("Position");
      if (position != null)
        inOutPosition = position.GetContainedVector3(inOutPosition);

      XmlEditorNode orientation = node.GetFirstChildNamed("Orientation");
      if (orientation != null)
        inOutOrientation = orientation.GetContainedAngle(inOutOrientation);
    }

    public static Vector3 GetContainedVector3(this XmlEditorNode node, Vector3 defaultValue)
    {
      var text = node.InnerText;
      if (string.IsNullOrEmpty(text))
        return new Vector3(defaultValue.x, defaultValue.y, defaultValue.z);

      // Text such as "1.5,2,-3" splits into three parts; any parts after the third are ignored,
      // and fewer than three returns the default.
      var parts = text.Split(',');
      if (parts.Length < 3)
        return defaultValue;

      float x;
      // The parts are read with the invariant culture, so a dot is always the decimal separator
      // and cannot clash with the comma split.
      if (!float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x))
        return defaultValue;

      float y;
      if (!float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
        return defaultValue;

      float z;
      if (!float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out z))
        return defaultValue;

      return new Vector3(x, y, z);
    }

    public static Mogre.Radian GetContainedAngle(this XmlEditorNode node, Mogre.Radian defaultValue)
    {
      // The Unit attribute defaults to "Rad"; any other value is read as degrees.
      var inRadians = node.GetAttributeValue("Unit", "Rad") == "Rad";
      // The default is converted into the chosen unit, so the fallback given to GetNodeValue
      // matches the unit of the text.
      var value = node.GetNodeValue(inRadians ? defaultValue.ValueRadians : defaultValue.ValueDegrees);
      if (inRadians)
        return new Mogre.Radian(value);

      return new Mogre.Radian(new Mogre.Degree(value));
    }
  }
}
