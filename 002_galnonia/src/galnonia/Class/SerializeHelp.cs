/*
 * Converts objects to and from byte arrays with BinaryFormatter, optionally wrapped in GZip
 * compression. The compressed overloads chain the plain ones. A compressed round trip is therefore
 * BinarySerialize then Compress, and DeCompress then BinaryDeserialize. Null objects serialize to
 * null, and the plain deserializer turns null or empty arrays into null.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace galnonia.Class
{
    public class SerializeHelp
    {
        public static byte[] BinarySerialize(object obj)
        {
            if (obj == null)
            {
                return null;
            }
            MemoryStream ms = new MemoryStream();
            BinaryFormatter bf = new BinaryFormatter();
            bf.Serialize(ms, obj);
            ms.Seek(0, SeekOrigin.Begin);
            byte[] bytData = ms.ToArray();
            ms.Close();
            return bytData;
        }

        public static byte[] BinarySerialize(object obj, bool requiredCompress)
        {            
            byte[] bytData=null;
            if (requiredCompress)
            {
                // For a null obj the plain overload returns null; Compress then fails on it and
                // also returns null.
                bytData = Compress(BinarySerialize(obj));
            }
            else
            {
                bytData =  BinarySerialize(obj);
            }
            return bytData;
        }

        public static object BinaryDeserialize(byte[] data)
        {
            // Empty input returns null before it reaches the formatter.
            if ((data == null) || (data.Length == 0))
            {
                return null;
            }
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream memoryStream = new MemoryStream();
            memoryStream.Write(data, 0, data.Length);
            memoryStream.Flush();
            memoryStream.Seek(0, SeekOrigin.Begin);
            return formatter.Deserialize(memoryStream);
        }

        public static object BinaryDeserialize(byte[] data, bool requiredUnCompress)
        {
            object objData = null;
            if (requiredUnCompress)
            {
                objData = BinaryDeserialize(DeCompress(data));
            }
            else
            {
                objData = BinaryDeserialize(data);
            }
            return objData;
        }

        // Summary:
        //     Compresses a stream given in form of byte array. Gzip algoritma is used.
        // Parameters:
        //   bytData:
        //     Byte array to be compressed.
        //
        // Returns:
        //   Returns compressed byte array.
        public static byte[] Compress(byte[] bytData)
        {
            try
            {
                MemoryStream ms = new MemoryStream();
                System.IO.Stream s = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Compress);
                s.Write(bytData, 0, bytData.Length);
                // Closing the GZip stream writes its final block and trailer, so ms is read only
                // after this. ToArray still works once the MemoryStream has been closed along with
                // it.
                s.Close();
                return ms.ToArray();
            }
            catch
            {
                // Any failure, including a null input, yields null instead of an exception.
                return null;
            }
            
        }

        // Summary:
        //     Decompresses a given byte array that was compressed with Gzip.
        //
        // Parameters:
        //   bytInput:
        //     Byte array to be decompressed.
        //
        // Returns:
        //   Returns uncompressed byte array.
        public static byte[] DeCompress(byte[] bytInput)
        {
            byte[] writeData = new byte[4096];
            MemoryStream outputMemStream = new MemoryStream();
            System.IO.Stream s = new System.IO.Compression.GZipStream(new MemoryStream(bytInput), System.IO.Compression.CompressionMode.Decompress);
            int size;
            while (true)
            {
                // Reads in 4096-byte chunks until Read returns 0, so the output size need not be
                // known in advance.
                size = s.Read(writeData, 0, writeData.Length);
                if (size > 0)
                    outputMemStream.Write(writeData, 0, size);
                else break;
            }
            outputMemStream.Flush();
            byte[] bytData = outputMemStream.ToArray();
            return bytData;
        }

    }


    
}
