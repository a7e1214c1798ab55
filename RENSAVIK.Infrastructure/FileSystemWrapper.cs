/*
 * Passes each call to the matching System.IO.File method; only GetTextFileForRead adds a step.
 */
using System.IO;
using RENSAVIK.Foundation.Definitions;

namespace RENSAVIK.Infrastructure
{
	public class FileSystemWrapper : IFileSystemWrapper
	{
		#region IFileSystemWrapper Members

		public StreamWriter AppendText(string fileName)
		{
			return File.AppendText(fileName);
		}

		public FileStream CreateNew(string fileName)
		{
			// File.Create overwrites an existing file, so each settings save replaces it whole.
			return File.Create(fileName);
		}

		public FileStream GetFileForRead(string fileName)
		{
			return File.OpenRead(fileName);
		}

        public StreamReader GetTextFileForRead(string fileName)
        {
            // The whole file is read up front, so it is not held open while the returned reader is
            // used.
            byte[] byteArray = File.ReadAllBytes(fileName);
            MemoryStream stream = new MemoryStream(byteArray);
            return new StreamReader(stream);
        }

		public bool Exists(string fileName)
		{
			return File.Exists(fileName);
		}

		#endregion
	}
}
