// Stand-in for the renderer and the Android device: Texture2D reads a blank screen and encodes a
// real PNG of it; AndroidJavaClass/AndroidJavaObject build an intent, and startActivity prints what
// it would start.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 }

    public class Texture2D : Object
    {
        int width, height;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Unity's ReadPixels copies screen pixels into the texture and Apply uploads them; both do
        /// nothing in this stub, so the texture stays blank.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        /// <summary>An 8-bit RGB PNG of the texture: the screen read is blank, so every pixel is black.</summary>
        public byte[] EncodeToPNG()
        {
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            chunk(png, "IHDR", bigEndian(width).Concat(bigEndian(height)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
            MemoryStream pixels = new MemoryStream();
            using (ZLibStream z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
                z.Write(new byte[(1 + width * 3) * height]);
            chunk(png, "IDAT", pixels.ToArray());
            chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte[] bigEndian(int v) => BitConverter.GetBytes(v).Reverse().ToArray();

        static void chunk(Stream s, string type, byte[] data)
        {
            byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ crc >> 1 : crc >> 1;
            }
            s.Write(bigEndian(data.Length));
            s.Write(body);
            s.Write(bigEndian((int)~crc));
        }
    }

    public class AndroidJavaObject
    {
        protected string name;
        List<string> calls = new List<string>();

        public AndroidJavaObject(string className, params object[] args)
        {
            name = className + (args.Length > 0 ? "(" + string.Join(", ", args) + ")" : "");
        }

        /// <summary>
        /// Unity calls the Java method and returns its result. This stub only records the call,
        /// then returns this object when it is a T and default otherwise.
        /// </summary>
        public T Call<T>(string methodName, params object[] args)
        {
            calls.Add(methodName + "(" + string.Join(", ", args) + ")");
            return this is T self ? self : default;
        }

        public void Call(string methodName, params object[] args) => Console.WriteLine(name + "." + methodName + "(" + string.Join(", ", args) + ")");
        public override string ToString() => name + string.Concat(calls.Select(c => " " + c));
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
        public T GetStatic<T>(string fieldName) => (T)(typeof(T) == typeof(string) ? (object)(name + "." + fieldName) : new AndroidJavaObject(name + "." + fieldName));
        public T CallStatic<T>(string methodName, params object[] args) => (T)(object)new AndroidJavaObject(name + "." + methodName, args);
    }
}
