/*
 * Derives the application folder from the location of the shell's assembly and places a cache
 * folder beneath it, then hands out unique file paths inside that cache.
 */
using System;
using System.IO;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModelInterface;

namespace Client.Service
{
    public class DirectoryConstantService : IDirectoryConstantService
    {
        public DirectoryConstantService(ShellViewModel shell)
        {
            // The directory is the one the shell's assembly was loaded from.
            ApplicationDirectory = new FileInfo(shell.GetType().Assembly.Location).DirectoryName;
            TempFileDirectory = ApplicationDirectory + "\\fileCacheFolder";
        }

        public string GenerateNewFilePath()
        {
            // Each call uses a fresh GUID, so names do not collide; no extension is added and the
            // folder is not created here.
            return TempFileDirectory + "\\" + Guid.NewGuid();
        }

        public string ApplicationDirectory { get; set; }

        public string TempFileDirectory { get; set; }
    }
}
