/*
 * Converts object graphs to and from a simple XML form by reflection. Serialize names the root
 * after the model's type and writes each public property as an element, recursing into objects,
 * lists and arrays whose items are named after their runtime type. Deserialize creates T, and Read
 * then matches element names to settable public properties, parsing simple values directly and
 * recursing for lists, arrays and nested objects until their closing tag. Vector2 and Vector3 are
 * handled through their x, y, z fields, and FieldOrPropetyInfo lets one setter path serve both
 * fields and properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace GALLANIX
{
	public class XMLSerializer
	{
		public static T Deserialize<T>(XmlReader xmlReader)
		{
			// T needs a public parameterless constructor unless it is a value type.
			var model = Activator.CreateInstance(typeof(T));
			// Consumes the first node, which in Serialize output is the root element, so the loop
			// in Read starts at the root's children.
			xmlReader.Read();
			Read(model, xmlReader, GetPublicPropertiesFromType(typeof(T)));
			
			return (T) model;
		}
		
		public static string Serialize(object model)
		{
			var stringWriter = new StringWriter();
			
			// Write root
			stringWriter.WriteLine("<" + model.GetType().Name + ">");
			Write(model, stringWriter);
			stringWriter.WriteLine("</" + model.GetType().Name + ">");

			
			return stringWriter.ToString();
		}
		
		/// <summary>
		/// Reads forward node by node. With readUntilElementName set it stops at that closing tag;
		/// otherwise it runs to the end of the document. Unmatched elements are skipped but their
		/// children are still visited, so a deeper element that has a property's name is assigned
		/// to this model.
		/// </summary>
		private static void Read(object model, XmlReader xmlReader, List<FieldOrPropetyInfo> properties, string readUntilElementName = null)
		{
			while(xmlReader.Read())
			{
				if(!string.IsNullOrEmpty(readUntilElementName) && xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == readUntilElementName)
				{
					return;
				}
				
				if(xmlReader.NodeType == XmlNodeType.Element)
				{
					var propertyName = xmlReader.Name;
					var foundProperty = properties.FirstOrDefault(x => x.Name == propertyName);

					if(foundProperty != null)
					{
						// Is the element we found primitive
						if(foundProperty.PropertyType.Equals(typeof(short)))
						{
							foundProperty.SetValue(model, short.Parse(xmlReader.ReadString()));
						}
						else if(foundProperty.PropertyType.Equals(typeof(ushort)))
						{
							foundProperty.SetValue(model, ushort.Parse(xmlReader.ReadString()));
						}
						else if(foundProperty.PropertyType.Equals(typeof(bool)))
						{
							foundProperty.SetValue(model, bool.Parse(xmlReader.ReadString()));
						}
						else if(foundProperty.PropertyType.Equals(typeof(float)))
						{
							// Commas become dots and parsing is culture-invariant, so both "1,5"
							// and "1.5" give 1.5; this also accepts values that Write produced
							// under a comma-decimal culture.
							foundProperty.SetValue(model, float.Parse(xmlReader.ReadString().Replace(',', '.'), CultureInfo.InvariantCulture));
						}
						else if(foundProperty.PropertyType.Equals(typeof(double)))
						{
							foundProperty.SetValue(model, double.Parse(xmlReader.ReadString().Replace(',', '.'), CultureInfo.InvariantCulture));
						}
						else if(foundProperty.PropertyType == typeof(string))
						{
							// Text is trimmed, so the whitespace-only body that Write emits for a
							// null string reads back as an empty string.
							foundProperty.SetValue(model, xmlReader.ReadString().Trim());
						}
						else if(foundProperty.PropertyType.IsEnum)
						{
							foundProperty.SetValue(model, Enum.Parse(foundProperty.PropertyType, xmlReader.ReadString()));
						}
						// Is the element we found a list or an array
						else if(foundProperty.PropertyType.IsGenericType && foundProperty.PropertyType.GetGenericTypeDefinition() == typeof(List<>) || foundProperty.PropertyType.IsArray)
						{
							var elementType = foundProperty.PropertyType.IsArray ? foundProperty.PropertyType.GetElementType() : foundProperty.PropertyType.GetGenericArguments()[0];

							var list = (IList) Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));

							while(xmlReader.Read())
							{				
								if(xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == propertyName)
								{
									break;
								}

								// Items are matched by the element type's simple name, e.g.
								// List<int> items must be <Int32>, which is what Write emits for
								// boxed ints; other child tags are skipped.
								if(xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == elementType.Name)
								{									
									if(elementType == typeof(string) || elementType.IsPrimitive)
									{
										var text = xmlReader.ReadString().Trim();
										// Primitive items go through Convert.ChangeType with the
										// same comma-to-dot rule; strings are only trimmed.
										list.Add(elementType == typeof(string) ? text : Convert.ChangeType(text.Replace(',', '.'), elementType, CultureInfo.InvariantCulture));
										continue;
									}
									var instance = Activator.CreateInstance(elementType);
									// Complex items are read up to their own closing tag, which
									// carries the element type's name.
									Read(instance, xmlReader, ResolveFieldsOrPropertiesFromType(elementType), elementType.Name);
									list.Add(instance);
								}
							}
							
							// Convert to array if the element is an array
							if(foundProperty.PropertyType.IsArray)
							{ 							
								// List<T>.ToArray is called by reflection because the element type
								// is only known at run time.
								foundProperty.SetValue(model, list.GetType().GetMethod("ToArray").Invoke(list, null));
							}
							else
							{
								foundProperty.SetValue(model, list);
							}
						}
						else if(foundProperty.PropertyType.IsPrimitive)
						{
							// Remaining primitives such as int or long are trimmed, have commas
							// replaced, then convert invariantly.
							foundProperty.SetValue(model, Convert.ChangeType(xmlReader.ReadString().Trim().Replace(',', '.'), foundProperty.PropertyType, CultureInfo.InvariantCulture));
						}
						else
						{
							// Any other type is created with its parameterless constructor and
							// filled from child elements up to this property's closing tag. For a
							// boxed Vector2 or Vector3 the fields are set on the box, which is
							// then assigned.
							var instance = Activator.CreateInstance(foundProperty.PropertyType);
							Read(instance, xmlReader, ResolveFieldsOrPropertiesFromType(foundProperty.PropertyType), propertyName);
							foundProperty.SetValue(model, instance);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Vector3 and Vector2 are read through their public x, y, z fields, the same members Write
		/// emits, rather than through their properties.
		/// </summary>
		private static List<FieldOrPropetyInfo> ResolveFieldsOrPropertiesFromType(Type type)
		{
			if(type != null)
			{
				if(type == typeof(UnityEngine.Vector3))
				{
					return GetPublicFieldsFromType(typeof(UnityEngine.Vector3), new HashSet<string>() { "x", "y", "z" });
				}
				else if(type == typeof(UnityEngine.Vector2))
				{
					return GetPublicFieldsFromType(typeof(UnityEngine.Vector2), new HashSet<string>() { "x", "y" });
				}
			}
			
			return GetPublicPropertiesFromType(type);
		}
		
		private static List<FieldOrPropetyInfo> GetPublicPropertiesFromType(Type type)
		{
			// Only properties with a public setter take part in reading.
			return type.GetProperties().Where(p => p.GetSetMethod() != null).Select(p => new FieldOrPropetyInfo(p)).ToList();
		}
		
		private static List<FieldOrPropetyInfo> GetPublicFieldsFromType(Type type, HashSet<string> fieldNames)
		{
			return type.GetFields().Where(f => fieldNames.Contains(f.Name)).Select(p => new FieldOrPropetyInfo(p)).ToList();
		}
		
		/// <summary>
		/// Writes the body of one value, and the caller writes its enclosing tags. Vectors become
		/// x, y, z child elements; primitives and enums become their ToString text; strings are
		/// XML-escaped; any generic enumerable or array gets one element per item, named after the
		/// item's runtime type; other objects get one element per public property.
		/// </summary>
		private static void Write(object model, StringWriter textWriter)
		{
			var type = model.GetType();

			if(model is UnityEngine.Vector3)
			{
				// float.ToString follows the current culture, so 1.5 may be written as 1,5; Read
				// turns the comma back into a dot.
				var vector = (UnityEngine.Vector3) model;

				// X
				textWriter.WriteLine("<x>" + vector.x.ToString() + "</x>");

				// Y
				textWriter.WriteLine("<y>" + vector.y.ToString() + "</y>");

				// Z
				textWriter.WriteLine("<z>" + vector.z.ToString() + "</z>");

			}
			else if(model is UnityEngine.Vector2)
			{
				var vector = (UnityEngine.Vector2) model;

				// X
				textWriter.WriteLine("<x>" + vector.x.ToString() + "</x>");

				// Y
				textWriter.WriteLine("<y>" + vector.y.ToString() + "</y>");
			}
			
			// Write primitive type
			else if(type.IsPrimitive || type.IsEnum)
			{
				textWriter.Write(model.ToString());
			}
			// Write string
			else if(model is string)
			{
				textWriter.Write(System.Security.SecurityElement.Escape(model as string));
			}
			// Write array or list
			else if(model is IEnumerable && type.IsGenericType || type.IsArray)
			{				
				var enumerator = model as IEnumerable;

				foreach(var element in enumerator)
				{
					textWriter.WriteLine("<" + element.GetType().Name + ">");
					Write(element, textWriter);						
					textWriter.WriteLine("</" + element.GetType().Name + ">");
				}
			}
			else
			{
				// Serialize all public writable properties
				foreach(var prop in model.GetType().GetProperties())
				{
					// Write root
					textWriter.WriteLine("<" + prop.Name + ">");
					// All public properties are written, including read-only ones, which Read
					// skips because it matches only settable properties; a null value leaves an
					// empty element.
					var value = prop.GetGetMethod().Invoke(model, null);
					if(value != null)
					{
						Write(value, textWriter);
					}
					textWriter.WriteLine("</" + prop.Name + ">");
				}
			}
		}
	}
	
	/// <summary>
	/// Wraps either a field or a property. Name and PropertyType use the field when present, and
	/// SetValue writes to whichever one is set.
	/// </summary>
	public class FieldOrPropetyInfo
	{
		public FieldInfo FieldInfo { get; }
		public PropertyInfo PropertyInfo { get; }
		public string Name => FieldInfo?.Name ?? PropertyInfo.Name;
		public Type PropertyType => FieldInfo?.FieldType ?? PropertyInfo.PropertyType;

		public FieldOrPropetyInfo(FieldInfo fieldInfo)
		{
			FieldInfo = fieldInfo;
		}
		
		public FieldOrPropetyInfo(PropertyInfo propertyInfo)
		{
			PropertyInfo = propertyInfo;
		}

		public void SetValue(object obj, object value)
		{
			if(FieldInfo != null)
			{
				FieldInfo.SetValue(obj, value);
			}
			
			if(PropertyInfo != null)
			{
				PropertyInfo.SetValue(obj, value);
			}
		}
	}
}
