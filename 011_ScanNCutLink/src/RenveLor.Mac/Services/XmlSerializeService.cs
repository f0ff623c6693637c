/*
 * Reads and writes XML files with XmlSerializer on thread-pool tasks, deserializing a file into a
 * given class or serializing an object to a path.
 */
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using RenveLor.Core.Services;

namespace RenveLor.Mac.Services
{
	/// <summary>
	/// Mac用XMLファイルのシリアライズ、デシリアライズ系のサービスクラス
	/// </summary>
	public class XmlSerializeService : IXmlSerializeService
	{
		/// <summary>
		/// デフォルトコンストラクタ
		/// </summary>
		public XmlSerializeService()
		{
		}

		/// <summary>
		/// 非同期でXmlファイルのデシリアライズを行う
		/// </summary>
		/// <param name="filePath">対象のファイルパス</param>
		/// <typeparam name="T">デシリアライズ後の格納クラスの型</typeparam>
		/// <returns>デシリアライズ後のオブジェクト</returns>
		public async Task<T> DeserializeAsync<T>(string filePath) where T : class
		{
			// ConfigureAwait(false) means the code after the await does not return to the caller's
			// context.
			var Result = await Task.Run<T>(() =>
			{
				T Content = default(T);
				var Serializer = new XmlSerializer(typeof(T));

				// A missing path raises FileNotFoundException inside the task, and it surfaces at
				// the await.
				if (!File.Exists(filePath))
				{
					throw new FileNotFoundException();
				}

				// Set File Stream.
				using (var FileStreamObject = new FileStream(filePath, FileMode.Open))
				{

					// Deserialize
					Content = Serializer.Deserialize(FileStreamObject) as T;

				}

				return Content;
			}).ConfigureAwait(false);

			return Result;
		}

		/// <summary>
		/// 非同期でXmlファイルのシリアライズを行う
		/// </summary>
		/// <param name="filePath">保存場所</param>
		/// <param name="obj">シリアライズしたいオブジェクト</param>
		/// <typeparam name="T">シリアライズするクラスの型</typeparam>
		public async Task SerializeAsync<T>(string filePath, T obj)
		{
			await Task.Run(() =>
			{
				var Serializer = new XmlSerializer(typeof(T));
				var Settings = new XmlWriterSettings();
				// Keeps the XML declaration at the top of the written file.
				Settings.OmitXmlDeclaration = false;

				// XmlWriter.Create replaces any existing file at this path.
				using (var xw = XmlWriter.Create(filePath, Settings))
				{
					Serializer.Serialize(xw, obj);
				}

			}).ConfigureAwait(false);
		}
	}
}
