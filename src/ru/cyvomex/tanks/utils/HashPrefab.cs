/*
 * Caches up to 8 resources loaded by path, evicting the least recently used. Each get increments a
 * shared stamp: a hit refreshes the entry's stamp, and a miss loads through Resources.Load, stores
 * the result, then drops the lowest-stamped entries until the count is within the limit. Access
 * goes through the single static Instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ru.cyvomex.tanks.utils {
    public class HashPrefab {

        struct HashItem { 
            public Int32 stamp;
            public UnityEngine.Object value;

            public HashItem(Int32 stamp, UnityEngine.Object value) {
                this.stamp = stamp;
                this.value = value;
            }
        }

        readonly Int32 limit;

        Dictionary<String, HashItem> hash;
        Int32 laststamp = Int32.MinValue;

        private HashPrefab() {
            hash = new Dictionary<string, HashItem>();
            Debug.Log(SystemInfo.systemMemorySize);
            limit = 8;
        }

        public UnityEngine.Object get(String path) {
            laststamp++;
            if (hash.ContainsKey(path)) {
                var item = hash[path];
                item.stamp = laststamp;
                // HashItem is a struct, so the changed copy must be written back for the new stamp
                // to stick.
                hash[path] = item;
                return item.value;
            }
            Debug.Log("load prefab: " + path);
            var prefab = Resources.Load(path);
            hash[path] = new HashItem(laststamp, prefab);
            while (hash.Count > limit) {
                String removekey = null;
                Int32 removestamp = 0;
                foreach (var kvp in hash) {
                    var value = kvp.Value;
                    // The first entry seeds the search, so the initial removestamp of 0 is never
                    // compared.
                    if ((removekey == null) || (removestamp > value.stamp)) {
                        removekey = kvp.Key;
                        removestamp = value.stamp;
                    }
                }
                Debug.Log("remove prefab: " + removekey);
                hash.Remove(removekey);
            }
            return prefab;
        }

        public static readonly HashPrefab Instance = new HashPrefab();
    }
}
