// Stand-in for the host's file and entity stores: files live under the host data folder
// ("<folder>/<name>"), entities as JSON in "Entities/<type>/<id>.json" there.
using System;
using System.IO;
using Framework.Dependencies;
using Framework.Web.Types.Configuration;
using Newtonsoft.Json;

namespace Hmi.Web.Configuration.Interfaces
{
    public interface IFileAccessor
    {
        bool FileExists(string folderName, string fileName);
        string ReadAllText(string folderName, string fileName);
        void WriteAllText(string folderName, string fileName, string contents);
        void DeleteFile(string folderName, string fileName);
    }

    public interface IEntityAccessor
    {
        T GetEntity<T>(string id);
        void SaveEntity<T>(string id, T entity);
        void DeleteEntity(string id, Type entityType);
    }

    [FactoryProductionTarget(typeof(IFileAccessor))]
    public class FileAccessor : IFileAccessor
    {
        public bool FileExists(string folderName, string fileName) => File.Exists(HostDataFolder.Combine(folderName, fileName));

        public string ReadAllText(string folderName, string fileName) => File.ReadAllText(HostDataFolder.Combine(folderName, fileName));

        public void WriteAllText(string folderName, string fileName, string contents)
        {
            Directory.CreateDirectory(HostDataFolder.Combine(folderName));
            File.WriteAllText(HostDataFolder.Combine(folderName, fileName), contents);
        }

        public void DeleteFile(string folderName, string fileName) => File.Delete(HostDataFolder.Combine(folderName, fileName));
    }

    [FactoryProductionTarget(typeof(IEntityAccessor))]
    public class EntityAccessor : IEntityAccessor
    {
        private readonly IFileAccessor _files = new FileAccessor();

        public T GetEntity<T>(string id)
        {
            var folder = Path.Combine("Entities", typeof(T).Name);
            return _files.FileExists(folder, id + ".json") ? JsonConvert.DeserializeObject<T>(_files.ReadAllText(folder, id + ".json")) : default(T);
        }

        public void SaveEntity<T>(string id, T entity)
        {
            _files.WriteAllText(Path.Combine("Entities", typeof(T).Name), id + ".json", JsonConvert.SerializeObject(entity));
        }

        public void DeleteEntity(string id, Type entityType)
        {
            _files.DeleteFile(Path.Combine("Entities", entityType.Name), id + ".json");
        }
    }
}
