using System.IO;

/*
 * requires every declared managedFile object to be closed before end lifecycle
 */

public class managedFile
{
    protected FileStream file;

    /// <summary>
    /// The stream stays open until Close is called; nothing here closes it.
    /// </summary>
    public managedFile(string path, FileMode mode, FileAccess access)
    {
        file = new FileStream(path, mode, access);
    }

    public void Read(ref byte[] array, int offset, int count)
    {
        // The number of bytes actually read is discarded, so the array may be only partly filled.
        file.Read(array, offset, count);
    }

    public void Write(byte[] array, int offset, int count)
    {
        file.Write(array, offset, count);
    }

    public void Close()
    {
        file.Close();
    }
}
