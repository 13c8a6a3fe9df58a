/*
 * Describes one archive entry in JSON. With OptIn, only the fields marked JsonProperty are
 * serialized, mapped to "id" and "is_clear". SetArchive replaces the shared static list with a new
 * list holding the given array's entries in order.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using MiniJSON;

namespace archive
{
    [JsonObject(MemberSerialization.OptIn)]
    public class ArchiveContents
    {
	    [JsonProperty("id")]

        public int id;

        [JsonProperty("is_clear")]

        public int is_clear;
    }

    public class Archive
    {

        public static List<ArchiveContents> list = null;

        public static void SetArchive(ArchiveContents[] archive){

            list = new List<ArchiveContents>();

            for (int i = 0; i < archive.Length; i++)
            {
                list.Add(archive[i]);
            }

        }
    }
}
