/*
 * Data shapes for a difference list parsed from JSON: one DifferenceFile per entry, plus a
 * container holding the entries and a file_size that VersionChecker adds into its running total.
 */
using UnityEngine;
using System.Collections.Generic;

public class DifferenceFile
{
    public int type;
    public string path;
    public string timestamp;
    public int byteSize;

    public DifferenceFile()
    {
        this.type = 0;
        this.path = string.Empty;
        this.timestamp = string.Empty;
        this.byteSize = 0;
    }
}

public class DifferenceFileList
{
	public List<DifferenceFile> list;
    public int file_size;

	public DifferenceFileList(){
		list = new List<DifferenceFile>();
		file_size = 0;
	}
}
