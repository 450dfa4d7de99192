using ICSharpCode.SharpZipLib.Zip;
using System;
using System.IO;

namespace TELTALIA
{
    public static class ZipUtils
    {
        /// <summary>
        /// 压缩文件.
        /// </summary>
        /// <param name="SrcFile">The source file.</param>
        /// <param name="DstFile">The destine file.</param>
        public static void Zip(string SrcFile, string DstFile)
        {
            // 建立待压缩文件流
            FileStream fs = new FileStream(SrcFile, FileMode.Open, FileAccess.Read);

            //建立压缩流
            FileStream ZipFile = new FileStream(DstFile, FileMode.Create, FileAccess.Write);
            ZipOutputStream s = new ZipOutputStream(ZipFile);

            //建立缓冲区
            byte[] buffer = new byte[4096];

            //通过压缩流和缓冲区建立一个压缩对象
            ZipEntry Entry = new ZipEntry(Path.GetFileName(SrcFile));

            s.PutNextEntry(Entry);

            int readBytesSize;
            do
            {
                readBytesSize = fs.Read(buffer, 0, buffer.Length);
                s.Write(buffer, 0, readBytesSize);
            } while (readBytesSize > 0);

            s.Close();
            ZipFile.Close();
            fs.Close();
        }

        /// <summary>
        /// 压缩多个文件
        /// </summary>
        /// <param name="filenames">文件的绝对路径</param>
        /// <param name="DstFile">压缩后的文件名</param>
        public static void Zip(string[] filenames, string DstFile)
        {
            try
            { 
                using (ZipOutputStream s = new ZipOutputStream(File.Create(DstFile)))
                {
                    s.SetLevel(9); // 压缩质量和压缩速度的平衡点

                    byte[] buffer = new byte[4096];

                    foreach (string file in filenames)
                    {
                        ZipEntry entry = new ZipEntry(Path.GetFileName(file));

                        entry.DateTime = DateTime.Now;

                        s.PutNextEntry(entry);

                        using (FileStream fs = File.OpenRead(file))
                        {
                            int sourceBytes;

                            do
                            {
                                sourceBytes = fs.Read(buffer, 0, buffer.Length);
                                s.Write(buffer, 0, sourceBytes);

                            } while (sourceBytes > 0);
                        }
                    }
                    
                    s.Finish();
                    s.Close();
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError(e.Message);
            }
        }

        /// <summary>
        /// 解压功能(解压压缩文件到指定目录)
        /// </summary>
        /// <param name="SrcFile">压缩文件</param>
        /// <param name="DstFile">解压后的文件</param>
        public static void UnZip(string SrcFile, string DstFile)
        {
            // 读取压缩文件(zip文件)，准备解压缩
            FileStream fs = new FileStream(SrcFile, FileMode.Open, FileAccess.Read);
            ZipInputStream s = new ZipInputStream(fs);
            ZipEntry Entry;
            string FileName;
            while ((Entry = s.GetNextEntry()) != null)
            {
                //获取压缩文件中的文件或文件夹名
                FileName = Entry.Name;
                if (!Entry.Name.Contains("/"))
                {
                    try
                    {
                        string targetPath = DstFile + "/" + FileName;
                        if (!IsInsideFolder(DstFile, targetPath))
                        {
                            continue;
                        }

                        FileStream streamWriter = new FileStream(targetPath, FileMode.Create, FileAccess.Write);

                        int size;

                        //创建缓冲区
                        byte[] buffer = new byte[4096];

                        do
                        {
                            //将压缩文件中的内容写入缓冲区中
                            size = s.Read(buffer, 0, buffer.Length);

                            //将缓冲区中的内容写入到新的文件中
                            streamWriter.Write(buffer, 0, size);

                        } while (size > 0);

                        streamWriter.Close();
                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.Log(e);
                    }
                }
            }

            // 关闭文件和文件对象
            s.Close();
            fs.Close();
        }

        /// <summary>
        /// 解压功能(解压压缩文件到指定目录)
        /// </summary>
        /// <param name="SrcFile">压缩文件</param>
        /// <param name="DstFile">解压后的文件</param>
        public static void UnZip(string SrcFile, string DstFile, bool setNoBackupFlag)
        {
            // 读取压缩文件(zip文件)，准备解压缩
            FileStream fs = new FileStream(SrcFile, FileMode.Open, FileAccess.Read);
            ZipInputStream s = new ZipInputStream(fs);
            ZipEntry Entry;
            string FileName;
            while ((Entry = s.GetNextEntry()) != null)
            {
                //获取压缩文件中的文件或文件夹名
                FileName = Entry.Name;
                if (!Entry.Name.Contains("/"))
                {
                    try
                    {
                        string targetPath = DstFile + "/" + FileName;
                        if (!IsInsideFolder(DstFile, targetPath))
                        {
                            continue;
                        }

                        FileStream streamWriter = new FileStream(targetPath, FileMode.Create, FileAccess.Write);

                        int size;

                        //创建缓冲区
                        byte[] buffer = new byte[4096];

                        do
                        {  
                            //将压缩文件中的内容写入缓冲区中
                            size = s.Read(buffer, 0, buffer.Length);

                            //将缓冲区中的内容写入到新的文件中
                            streamWriter.Write(buffer, 0, size);

                        } while (size > 0);

                        streamWriter.Close();
#if UNITY_IOS
                        if (setNoBackupFlag)
                        {
                            UnityEngine.iOS.Device.SetNoBackupFlag(targetPath);
                        }
#endif
                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.Log(e);
                    }
                }
            }

            // 关闭文件和文件对象
            s.Close();
            fs.Close();
        }

        private static bool IsInsideFolder(string folder, string filePath)
        {
            string root = Path.GetFullPath(folder + "/");
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(filePath);
            return fullPath.Length > root.Length && fullPath.StartsWith(root, StringComparison.Ordinal);
        }

        /// <summary>
        /// 压缩文件夹
        /// </summary>
        /// <param name="path">压缩路径</param>
        /// <param name="outPathname">输出路径</param>
        /// <param name="folderName">压缩文件夹名称</param>
        public static void CompressFolder(string path, string outPathname, string folderName)
        {
            using (ZipOutputStream s = new ZipOutputStream(File.Create(outPathname)))
            {
                s.SetLevel(3); // 0-9, 9 being the highest compression  
               
                int folderOffset = folderName.Length + (folderName.EndsWith("\\") ? 0 : 1);

                string[] filenames = Directory.GetFiles(path);
                foreach (string file in filenames)
                {
                    FileInfo fi = new FileInfo(file);

                    string entryName = file.Substring(folderOffset); // Makes the name in zip based on the folder  
                    entryName = ZipEntry.CleanName(entryName); // Removes drive from name and fixes slash direction  
                    ZipEntry entry = new ZipEntry(entryName);
                    entry.DateTime = fi.LastWriteTime; // Note the zip format stores 2 second granularity  

                    // Setting the Size permits the zip to be unpacked by older extractors.  
                    entry.Size = fi.Length;

                    s.PutNextEntry(entry);

                    byte[] buffer = new byte[4096];
                    using (FileStream fs = File.OpenRead(file))
                    {
                        ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(fs, s, buffer);
                    }
                    s.CloseEntry();
                }

                s.Close();
            }
        }
    }
}
