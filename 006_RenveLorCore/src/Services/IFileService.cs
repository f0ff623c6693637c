using RenveLor.Core.Models;

namespace RenveLor.Core.Services
{
    /// <summary>
    /// File関連のサービスへのInterfaceクラスです。  
    /// Jedge6はFileとDirectoryを区別するときは、FilePath, DirectoryPathのようなつけ方にしているので、
    /// FilePath指定を行っている部分はインスタンスの変数名に_Fileを使った。（PlatoformSpecificプロジェクト用）
    /// </summary>
    public interface IFileService
    {
        /// <summary>
        /// ファイルを文字列で読み込みます。
        /// </summary>
        /// <param name="path">ファイルパス</param>
        string ReadAllText(string path);
       

        /// <summary>
        /// Binary counterpart of ReadAllText. It returns the whole file as one array.
        /// </summary>
        byte[] ReadAllByte(string path);

        /// <summary>
        /// ファイルパスに文字列を書き込みます。
        /// </summary>
        /// <param name="path">ファイルのパス</param>
        /// <param name="content">書込みたい内容</param>
        void WriteAllText(string path, string content);

        /// <summary>
        /// ファイルパスにバイト配列を書き込みます。
        /// </summary>
        /// <param name="path">ファイルのパス</param>
        /// <param name="data">書込みたい内容</param>
        ReturnValue WriteAllByte(string path, byte[] data);

        /// <summary>
        /// 指定したパスにファイルがあるかどうかを返します
        /// </summary>
        /// <param name="path"></param>
        bool ExistFile(string path);

        /// <summary>
        /// These checks use the path name only. FileServiceBase implements them case-insensitively,
        /// and IsFcmxFile matches ".cwprj".
        /// </summary>
        bool IsSvgFile(string path);
        bool IsFcmFile(string path);
        bool IsFcmxFile(string path);
        bool IsGifFile(string path);
        bool IsPngFile(string path);
        bool IsJpgFile(string path);
        bool IsBmpFile(string path);
        bool IsImageFile(string path);
        /// <summary>
        /// True for files that can be opened (.cwprj) or imported (SVG, DXF, image).
        /// </summary>
        bool IsSupportedFile(string path);

        /// <summary>
        /// 拡張子を追加します。
        /// 	fileName.*を指定するとpathName.拡張子の形になります。
        /// 	*.extを指定するとfileName.extの形になります。
        /// 	ext=".*"は、ext=".ext"とみなされ、すでにext拡張子の場合は拡張子は変化しません。
        /// </summary>
        /// <param name="path"></param>
        /// <param name="ext"></param>
        string AppendExtension(string path, string ext);

        /// <summary>
        /// ファイルのコピーを行います
        /// </summary>
        /// <param name="srcPath"></param>
        /// <param name="dstPath"></param>
        ReturnValue CopyFile(string srcPath, string dstPath);

        /// <summary>
        /// ディレクトリを作成します。
        /// </summary>
        /// <param name="path"></param>
        bool CreateDirectory(string path);

        /// <summary>
        /// ファイルを削除します。
        /// </summary>
        /// <param name="path"></param>
        bool DeleteFile(string path);

        /// <summary>
        /// ファイルサイズを取得する
        /// </summary>
        /// <param name="path"></param>
        long GetFileSize(string path);

        /// <summary>
        /// PDFビューアーでPDFを開きます
        /// </summary>
        /// <param name="path"></param>
        bool ShowPDF(string path);
    }
}
