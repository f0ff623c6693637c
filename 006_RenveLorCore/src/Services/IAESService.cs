namespace RenveLor.Core.Services
{
    /// <summary>
    /// define AES(Advanced Encryption Standard, the Rijndael algorithm) IO
    /// </summary>
    public interface IAESService
    {
        /// <summary>
        /// Encrypt contents of a file and write the result to other file.
        /// </summary>
        /// <param name="sourceFile">path to the source file</param>
        /// <param name="destFile">path to the destination file</param>
        /// <returns>TRUE/FALSE</returns>
        bool EncryptFileWithAES(string sourceFile, string destFile);

        /// <summary>
        /// Decrypt contents of a file and write the result to other file.
        /// </summary>
        /// <param name="sourceFile">path to the source file</param>
        /// <param name="destFile">path to the destination file</param>
        /// <returns>TRUE/FALSE</returns>
        bool DecryptFileWithAES(string sourceFile, string destFile);

        /// <summary>
        /// Encrypt contents of a string and return the bytes result.
        /// </summary>
        byte[] EncryptTextWithAES(string sourceText);

        /// <summary>
        /// Decrypt the source bytes to string.
        /// </summary>
        /// <param name="source">bytes</param>
        string DecryptToTextWithAES(byte[] source);

        /// <summary>
        /// Encrypt contents of a string and return the string result.
        /// </summary>
        string EncryptTextToTextWithAES(string sourceText);

        /// <summary>
        ///  Decrypt the source string to string.
        /// </summary>
        /// <param name="sourceText">string</param>
        string DectyptTextToTextWithAES(string sourceText);
    }
}
