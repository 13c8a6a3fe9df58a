/*
 * Works out which asset bundle difference files to download by comparing the version saved in
 * PlayerPrefs with a version file loaded through ResourceManager. Init must run before Check so
 * that local_version is filled in. Check is then polled repeatedly and moves forward at most one
 * step per call. It returns true once every needed difference list has been merged into req_file.
 * Save stores req_version as the new local version.
 */
using UnityEngine;

public class CVersion
{
	public int version;
	public int low_version;
}

public class VersionChecker {

	int req_version = 1;
	int local_version;
	int step;

	SLoadObj versionObj;
	LoadList version_list = new LoadList ();
	public DifferenceFileList	req_file = new DifferenceFileList();
	CVersion version;

	public bool isDownLoad;

	public VersionChecker()
	{
	}

	public void Init(){
		// -1 means no version has been saved, which Check treats as needing the full download.
		local_version = PlayerPrefs.GetInt ( "AssetBundleVersion", -1 );

		Debug.Log (local_version);
	}
	public void Save(){
		PlayerPrefs.SetInt("AssetBundleVersion", req_version);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Steps 0, 1 and 3 each advance on a single call; steps 2 and 4 wait for loading to finish.
	/// Every call returns false until step 5 fills req_file and returns true.
	/// </summary>
	public bool Check(){
		switch (step) {
		case 0:
			Caching.CleanCache ();
			step++;
			break;
		case 1:
			versionObj = ResourceManager.Instance.LoadRequestStr ( "version/version", string.Empty, EResDataType.ASSET_BUNDLE, false);
			step++;
			break;
		case 2:
			if (versionObj.isLoaded) {
				version = LitJson.JsonMapper.ToObject<CVersion> (versionObj.obj.ToString ());
				req_version = version.version;
				step++;
			}
			break;
		case 3:
			// The full list is loaded when nothing was saved or the saved version is below
			// version.low_version, for example a local version of 3 with a low_version of 5.
			if(local_version == -1 || local_version < version.low_version){
                Debug.Log("DownLoad Full");
                SLoadObj load = ResourceManager.Instance.LoadRequestStr("version/vFull", string.Empty, EResDataType.ASSET_BUNDLE, false);
                version_list.Add(load);
			}else{
                Debug.Log("DownLoad " + local_version.ToString() + " => " + req_version.ToString());
                // Otherwise every version after the local one up to req_version is requested:
                // local 3 and required 6 load v00004, v00005 and v00006. Equal versions request
                // nothing.
                for (int i = local_version+1; i <= req_version; i++)
                {
                    // Any version number below zero is skipped, so no request is built from a
                    // negative name.
                    if(i < 0)
                    {
                        continue;
                    }
                    string fileName = string.Format("v{0:D5}", i);
                    SLoadObj load = ResourceManager.Instance.LoadRequestStr("version/" + fileName, string.Empty, EResDataType.ASSET_BUNDLE, false);
                    version_list.Add(load);
                }

            }
			step++;
			break;
		case 4:
			// Returning here leaves step at 4, so later calls keep waiting until every request in
			// version_list has loaded.
			if (!version_list.isLoaded()) {
				return false;
			}
			step++;
			break;
		case 5:
            for(int j=0; j<version_list.load_list.Count;j++)
            {
                SLoadObj load = version_list.load_list[j];

                // Each loaded object's text is parsed in request order. A result that is null, or
                // whose list is null, is skipped entirely, and its file_size is not added either.
                DifferenceFileList fileList = LitJson.JsonMapper.ToObject<DifferenceFileList>(load.obj.ToString());

                if (fileList != null && fileList.list != null)
                {
                    req_file.file_size += fileList.file_size;
                    for( int i = 0;  i < fileList.list.Count; i++)
                    {
                        AddList(fileList.list[i]);
                    }
                }
            }

			isDownLoad = true;
			return true;
		default:
			break;
		}

		return false;
	}

    /// <summary>
    /// Merges by path. An entry with a path already present replaces the earlier one in that same
    /// slot, so the newer version's data wins but the first position is kept. New paths go on the
    /// end.
    /// </summary>
    void AddList(DifferenceFile diff)
    {
        bool isAdd = true;

        for(int i = 0; i < req_file.list.Count;i++)
        {
            if(req_file.list[i].path == diff.path)
            {
                req_file.list[i] = diff;
                isAdd = false;
                break;
            }
        }
        if(!isAdd)
        {
            return;
        }
        req_file.list.Add(diff);
    }
}
