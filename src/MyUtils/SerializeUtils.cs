/*
 * Serializes any object into a Base64 string by binary-formatting it into a memory stream, and
 * turns such a string back into an object. The caller must ask for the same type T on the way
 * back, because a mismatched cast throws InvalidCastException.
 */
namespace MyUtils {
    using System;
    using System.IO;
    using System.Runtime.Serialization.Formatters.Binary;

    /// <summary>
    /// シリアライズ系のユーティリティクラス
    /// </summary>
    public class SerializeUtils {
        /// <summary>
        /// 指定したオブジェクトをシリアライズし,ストリング型で返す
        /// </summary>
        public static string Serialize<T>(T obj){
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();
            bf.Serialize(ms, obj);
            return Convert.ToBase64String(ms.GetBuffer());
        }
        
        /// <summary>
        /// 指定したストリングを元のオブジェクトに変換した値を返す
        /// </summary>
        public static T Deserialize<T>(string str){
            BinaryFormatter bf = new BinaryFormatter();
            // A string that is not valid Base64 throws FormatException here, before any
            // deserializing starts.
            MemoryStream ms = new MemoryStream(Convert.FromBase64String(str));
            return (T)bf.Deserialize(ms);
        }
    }
}
