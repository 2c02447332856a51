/*
 * Maps string ids to item files and subdirectories under one root directory, with in-memory
 * indexes seeded from what is already on disk. The constructor creates the directory if needed,
 * lists its files and folders, and turns each name back into an id through the escaper. An unknown
 * id gets a new name from the escaper, and the index passed to it rises until the name is not
 * already taken, so ids in one location never share a file name. Subdirectories are wrapped in
 * Lazy and become nested locations with their own lock and indexes. One lock guards all three
 * collections.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Pelravel.Responder.Infrastructure.Storage.Manager;

namespace Pelravel.Responder.Infrastructure.Storage.FileSystem.Internal.Database;

public class FileDatabaseLocation : IFileDatabaseLocation
{
    private readonly string _rootPath;

    private readonly object _lock = new object();

    private readonly SuffixedFileEscaper _escaper = new SuffixedFileEscaper();
    private const string Extension = ".dat";
    private readonly Dictionary<string, Lazy<IFileDatabaseLocation>> _subLocationsById = new Dictionary<string, Lazy<IFileDatabaseLocation>>();
    private readonly Dictionary<string, string> _itemFileNamesById = new Dictionary<string, string>();
    /// <summary>
    /// Holds both file and directory names, compared case-insensitively, so an item file and a
    /// subdirectory can never be given the same name.
    /// </summary>
    private readonly HashSet<string> _fileNames = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);

    public FileDatabaseLocation(string rootPath)
    {
        _rootPath = rootPath;

        InitializeDirectory();
    }

    private void InitializeDirectory()
    {
        Directory.CreateDirectory(_rootPath);

        var fileNames = Directory.EnumerateFiles(_rootPath)
            .Select(Path.GetFileName);

        var directoryNames = Directory.EnumerateDirectories(_rootPath)
            .Select(Path.GetFileName);

        InitializeIds(fileNames, directoryNames);
    }

    private void InitializeIds(IEnumerable<string?> fileNames, IEnumerable<string?> directoryNames)
    {
        lock (_lock)
        {
            foreach (var fileName in fileNames)
            {
                // Files are converted with the item extension and directories without it, which
                // matches how CreateNewFileName is called for each kind.
                var id = _escaper.ToId(fileName, Extension);

                _fileNames.Add(fileName);
                // If two existing names map to the same id, the indexer keeps the later one and
                // the earlier file is no longer reachable by id.
                _itemFileNamesById[id] = fileName;
            }

            foreach (var directoryName in directoryNames)
            {
                var id = _escaper.ToId(directoryName);

                _fileNames.Add(directoryName);
                // The existing directory name is captured and reused, so reloading finds the same
                // folder rather than generating a new name.
                _subLocationsById[id] = new Lazy<IFileDatabaseLocation>(() => CreateSubLocation(directoryName));
            }
        }
    }

    public string GetRootPath()
    {
        return _rootPath;
    }

    public string GetItemPath(string id)
    {
        var fileName = GetItemFileName(id);
        return Path.Combine(_rootPath, fileName);
    }

    public IReadOnlyCollection<string> GetItemIds()
    {
        lock (_lock)
        {
            // Copied to a list so callers can enumerate it outside the lock while new ids are
            // being added.
            return _itemFileNamesById.Keys.ToList();
        }
    }

    private string GetItemFileName(string id)
    {
        lock (_lock)
        {
            if (!_itemFileNamesById.TryGetValue(id, out var fileName))
            {
                // Only the name is reserved here; no file is written, so creating the file at the
                // returned path is up to the caller.
                fileName = CreateNewFileName(id, Extension);

                _itemFileNamesById[id] = fileName;
            }

            return fileName;
        }
    }

    private string CreateNewFileName(string id, string? extension = null)
    {
        int index = 0;

        // For example, if the escaper's name at index 0 is already taken, index 1 is tried, then
        // 2, until a free name is found and recorded.
        while (true)
        {
            var fileName = _escaper.ToFileName(id, extension, index);

            if (!_fileNames.Contains(fileName))
            {
                _fileNames.Add(fileName);
                return fileName;
            }

            index++;
        }
    }

    public IFileDatabaseLocation GetSubLocation(string id)
    {
        lock (_lock)
        {
            if (!_subLocationsById.TryGetValue(id, out var lazy))
            {
                var newFileName = CreateNewFileName(id);
                lazy = new Lazy<IFileDatabaseLocation>(() => CreateSubLocation(newFileName));

                _subLocationsById[id] = lazy;
            }

            // The lazy value is created while this lock is held, so the nested location's
            // directory creation and scan run before other callers of this location can continue.
            return lazy.Value;
        }
    }

    private IFileDatabaseLocation CreateSubLocation(string fileName)
    {
        return new FileDatabaseLocation(Path.Combine(_rootPath, fileName));
    }
}
