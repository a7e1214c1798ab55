using System.IO;

namespace RENSAVIK.Foundation.Definitions
{
    /// <summary>
    /// Puts the file operations used here behind an interface: append text, create, open for
    /// reading, and check existence.
    /// </summary>
    public interface IFileSystemWrapper
    {
        StreamWriter AppendText(string fileName);

        FileStream CreateNew(string fileName);

        FileStream GetFileForRead(string fileName);

        StreamReader GetTextFileForRead(string fileName);

        bool Exists(string fileName);
    }
}
