using System;

namespace LitJson
{
    /// <summary>
    /// Used internally by the <see cref="JsonMapper" /> class.
    /// </summary>
    /// <param name="obj">The object the exporter is created for.</param>
    /// <param name="writer">The <see cref="JsonWriter" /> used by exporter class.</param>
    internal delegate void ExporterFunc(Object obj, JsonWriter writer);

    /// <summary>
    /// Converts a specific object into a JSON string representation.
    /// Derives from <see cref="ExporterFunc" />.
    /// </summary>
    /// <typeparam name="T">The source type of the conversion.</typeparam>
    /// <param name="obj">The object we are converting.</param>
    /// <param name="writer">The writer used to create the JSON formatted string.</param>
    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);
}
