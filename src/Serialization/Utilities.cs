/*
 * Turns objects into bytes and back, by XML or binary serialization, and can compress those bytes
 * with BZip2 or GZip. WriteObjectToFile serializes into a memory stream and then hands it to a
 * compressor, or copies it straight out when compression is None. ReadObjectFromStream runs the
 * same steps in reverse: it decompresses into a memory stream, rewinds it and deserializes. Both
 * compressed formats share one layout: an Int32 holding the uncompressed length, written by
 * BinaryWriter, followed by the compressed payload. Several helpers close the streams they are
 * given, so a stream passed in cannot be used again afterwards.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using ICSharpCode.SharpZipLib.BZip2;
using ICSharpCode.SharpZipLib.GZip;

namespace Serialization {
    public static class Utilities {

        // Serialize object to an xml memory stream
        public static Stream XMLSerializeData<T>(T obj)
        {
            XmlSerializer ser = new XmlSerializer(typeof(T));
            MemoryStream tWriter = new MemoryStream();
            ser.Serialize(tWriter, obj);
            // Rewinding lets the caller read the XML from the first byte without seeking first.
            tWriter.Seek(0, SeekOrigin.Begin);
            return tWriter;
        }

        // Deserialize a object from an xml stream
        public static T XMLDeSerializer<T>(Stream stream)
        {
            XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(T));
            // Reads from the stream's current position, so the caller must rewind first, as
            // ReadObjectFromStream does.
            T obj = (T)ser.Deserialize(stream);

            // Close the file
            stream.Close();
            return obj;
        }

        // Serialize object to a binary memory stream
        public static MemoryStream BinarySerializeData<T>(T obj)
        {
            BinaryFormatter ser = new BinaryFormatter();
            MemoryStream tWriter = new MemoryStream();
            ser.Serialize(tWriter, obj);
            tWriter.Flush();
            // The returned stream is left positioned at its end; the compressors and
            // WriteStreamToFileStream seek to 0 before reading, so they still see every byte.
            return tWriter;
        }

        /// <summary>
        /// Writes at output's current position and leaves output open.
        /// </summary>
        public static void BinarySerializeData<T>(T obj, Stream output)
        {
            var ser = new BinaryFormatter();
            ser.Serialize(output, obj);
        }

        // Deserialize a object from a binary stream
        public static T BinaryDeserialize<T>(Stream stream)
        {
            // Unlike the XML reader, this rewinds first, so the object must start at byte 0; the
            // stream is closed after reading.
            stream.Seek(0, SeekOrigin.Begin);
            BinaryFormatter ser = new BinaryFormatter();
            T obj = (T)ser.Deserialize(stream);
            stream.Close();
            return obj;
        }

        /// <summary>
        /// Writes the Int32 length of the uncompressed data, then the BZip2 data, which is the
        /// order DecompressBZip2 reads back. The whole input is loaded into one array, so its
        /// length must fit in an int.
        /// </summary>
        public static void CompressBZip2(Stream input, Stream output)
        {
            input.Seek(0, SeekOrigin.Begin);
            byte[] data = new byte[input.Length];
            input.Read(data, 0, (int)input.Length);
            // Disposing the BinaryWriter closes output, so output is unusable once this returns.
            using (BinaryWriter binWriter = new BinaryWriter(output))
            {
                binWriter.Write(data.Length);
                // Ending this inner using flushes the last compressed block before the outer
                // writer closes output.
                using (BZip2OutputStream s = new BZip2OutputStream(output))
                {
                    s.Write(data, 0, data.Length);
                }
            }
        }

        /// <summary>
        /// Same layout as CompressBZip2, with GZip data after the Int32 length.
        /// </summary>
        public static void CompressGZip(Stream input, Stream output)
        {
            input.Seek(0, SeekOrigin.Begin);
            byte[] data = new byte[input.Length];
            input.Read(data, 0, (int)input.Length);
            using (BinaryWriter binWriter = new BinaryWriter(output))
            {
                binWriter.Write(data.Length);
                using (GZipOutputStream s = new GZipOutputStream(output))
                {
                    s.Write(data, 0, data.Length);
                }
            }
        }

        /// <summary>
        /// Expects CompressBZip2's layout: a 1000-byte original is stored as a 4-byte length of
        /// 1000 followed by compressed bytes, so count is 1000 and that many bytes are written to
        /// output.
        /// </summary>
        public static void DecompressBZip2(Stream input, Stream output)
        {
            input.Seek(0, SeekOrigin.Begin);
            // Output is rewound and written from its start, so the caller must seek again before
            // reading it.
            output.Seek(0, SeekOrigin.Begin);
            // Disposing the reader closes input.
            using (BinaryReader binReader = new BinaryReader(input))
            {
                var count = binReader.ReadInt32();
                byte[] data = new byte[count];
                using (BZip2InputStream s = new BZip2InputStream(input))
                {
                    s.Read(data, 0, count);
                    output.Write(data, 0, count);
                }
            }
        }

        /// <summary>
        /// Reverses CompressGZip, reading the same length prefix before the GZip data.
        /// </summary>
        public static void DecompressGZip(Stream input, Stream output)
        {
            input.Seek(0, SeekOrigin.Begin);
            output.Seek(0, SeekOrigin.Begin);
            using (BinaryReader binReader = new BinaryReader(input))
            {
                int count = binReader.ReadInt32();
                byte[] data = new byte[count];
                using (GZipInputStream s = new GZipInputStream(input))
                {
                    s.Read(data, 0, count);
                    output.Write(data, 0, count);
                }
            }
        }

        /// <summary>
        /// Copies all of from, starting at its first byte, to the current position of to, then
        /// closes to.
        /// </summary>
        public static void WriteStreamToFileStream(Stream from, Stream to)
        {
            var data = new byte[from.Length];
            from.Seek(0, SeekOrigin.Begin);
            from.Read(data, 0, (int)from.Length);
            to.Write(data, 0, data.Length);
            to.Close();
        }

        /// <summary>
        /// Creates or truncates the file and then delegates; the using closes the file even if
        /// serialization throws.
        /// </summary>
        public static void WriteObjectToFile<T>(T obj, String fileName, SerializationType serializationType, CompressionType compressionType) where T : ISerializable
        {
            using (var stream = File.Open(fileName, FileMode.Create))
            {
                WriteObjectToFile<T>(obj, stream, serializationType, compressionType);
            }
        }

        public static void WriteObjectToFile<T>(T obj, Stream stream, SerializationType serializationType, CompressionType compressionType) where T : ISerializable
        {
            // If serializationType matches neither case, Stream.Null stays here; its length is
            // zero, so None writes nothing and the compressors write a length prefix of 0.
            Stream msStreamSerialized = Stream.Null;
            switch (serializationType)
            {
                case SerializationType.XML:
                    msStreamSerialized = XMLSerializeData(obj);
                    break;
                case SerializationType.Binary:
                    msStreamSerialized = BinarySerializeData(obj);
                    break;
            }

            // All three branches close stream when done; a value outside them writes nothing.
            switch (compressionType)
            {
                case CompressionType.BZip:
                    CompressBZip2(msStreamSerialized, stream);
                    break;
                case CompressionType.GZip:
                    CompressGZip(msStreamSerialized, stream);
                    break;
                case CompressionType.None:
                    WriteStreamToFileStream(msStreamSerialized, stream);
                    break;
            }
        }

        /// <summary>
        /// Returns null rather than throwing when the file is missing; the class constraint makes
        /// null a valid T.
        /// </summary>
        public static T ReadObjectFromFile<T>(String fileName, SerializationType serializationType, CompressionType compressionType) where T : class
        {
            if (File.Exists(fileName))
            {
                using (var fileStream = File.OpenRead(fileName))
                {
                    return ReadObjectFromStream<T>(fileStream, serializationType, compressionType);
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Callers must pass the same serialization and compression settings used when writing,
        /// because this method reads no marker of either from the data.
        /// </summary>
        public static T ReadObjectFromStream<T>(Stream stream, SerializationType serializationType, CompressionType compressionType) where T : class
        {
            MemoryStream msStreamUncompressed = new MemoryStream();

            switch (compressionType)
            {
                case CompressionType.BZip:
                    DecompressBZip2(stream, msStreamUncompressed);
                    break;
                case CompressionType.GZip:
                    DecompressGZip(stream, msStreamUncompressed);
                    break;
                case CompressionType.None:
                    // SetLength grows the backing buffer to at least stream.Length bytes, so
                    // GetBuffer can be filled directly; the read starts at stream's current
                    // position, which is 0 for a freshly opened file.
                    msStreamUncompressed.SetLength(stream.Length);
                    stream.Read(msStreamUncompressed.GetBuffer(), 0, (int)stream.Length);
                    break;
            }

            // The writes above left the position at the end, so rewind before deserializing.
            msStreamUncompressed.Seek(0, SeekOrigin.Begin);

            // Stays null if serializationType matches neither case.
            T objectSerialized = null;
            switch (serializationType)
            {
                case SerializationType.XML:
                    objectSerialized = XMLDeSerializer<T>(msStreamUncompressed);
                    break;
                case SerializationType.Binary:
                    objectSerialized = BinaryDeserialize<T>(msStreamUncompressed);
                    break;
            }

            msStreamUncompressed.Flush();
            msStreamUncompressed.Close();
            // The caller's stream is closed as well.
            stream.Close();

            return objectSerialized;
        }

    }
}
