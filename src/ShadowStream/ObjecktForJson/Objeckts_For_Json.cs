/*
 * Persists lists of locJson records as indented JSON files named after the list, in a folder under
 * the current working directory that the constructor creates if missing; SaveList replaces any
 * existing file, LoadListAsync reads one back, and ListExists checks for it.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace ShadowStream.ObjecktForJson
{
    public class Json_Writer
    {
        private readonly string _folderPath;

        public Json_Writer(string folderName = "Temp Data")
        {
            // Resolved against Environment.CurrentDirectory at construction, so a different
            // working directory means a different folder.
            _folderPath = Path.Combine(Environment.CurrentDirectory, folderName);
            if (!Directory.Exists(_folderPath))
                Directory.CreateDirectory(_folderPath);
        }

        public async Task SaveList(string listName, List<locJson> list)
        {
            Console.WriteLine($"Saving JSON list '{listName}' with {list.Count} items.");

            foreach (var item in list)
            {
                Console.WriteLine($" - Path: {item.path}, Type: {item.type}, ImageData length: {item.imageData?.Length ?? 0}");
            }

            string filePath = Path.Combine(_folderPath, listName + ".json");
            string jsonString = JsonConvert.SerializeObject(list, Formatting.Indented);
            await File.WriteAllTextAsync(filePath, jsonString);
            Console.WriteLine("Saved JSON to: " + filePath);
        }

        public async Task<List<locJson>> LoadListAsync(string listName)
        {
            string filePath = Path.Combine(_folderPath, listName + ".json");
            // A missing file and a file whose JSON is null both yield an empty list rather than
            // null, so callers need no null check.
            if (!File.Exists(filePath)) return new List<locJson>();

            string jsonString = await File.ReadAllTextAsync(filePath);
            return JsonConvert.DeserializeObject<List<locJson>>(jsonString) ?? new List<locJson>();
        }

        public bool ListExists(string listName)
        {
            string filePath = Path.Combine(_folderPath, listName + ".json");
            return File.Exists(filePath);
        }

    }

    /// <summary>
    /// Newtonsoft.Json serializes these public fields under their exact names, so renaming one
    /// changes the JSON keys and stops older files from filling it.
    /// </summary>
    public class locJson
    {
        public string path;
        public string imageData;
        public string type;

    }

    public class DBJson
    {
        public string name;
        public string path;
        public string type;
        public string format;
        public double duration;
    }
}
