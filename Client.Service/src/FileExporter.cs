/*
 * Writes tabular data as comma-separated text to a path the user picks in a save dialog, then
 * shows a completion message. ExportToXlsx takes column rules as header/formatter pairs and writes
 * one header row, then one row per object. ExportStatisticToXlsx writes fixed Id, name and
 * duration columns for each progress entry. Both methods delete any existing file at the chosen
 * path first and write in the system's default ANSI code page.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Windows;
using Microsoft.Win32;


using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using PublishLogger;
#endregion

namespace Client.Service
{
    public class FileExporter : IExporter
    {
        private readonly IMetroMessageBoxService  _metroMessageBoxService;
        public FileExporter(IMetroMessageBoxService  metroMessageBoxService)
        {
            _metroMessageBoxService = metroMessageBoxService;
        }
        public void ExportToXlsx(List<KeyValuePair<string, Func<object, string>>> rules, ObservableCollection<object> studentStores)
        {
            var saveFileDialog = new SaveFileDialog
            {
                Filter = "导出文件 (*.csv)|*.csv",
                FilterIndex = 0,
                RestoreDirectory = true,
                Title = "导出文件保存路径"
            };
            // ShowDialog returns a nullable bool; cancelling or closing gives false or null, and
            // the method returns without writing.
            if (saveFileDialog.ShowDialog() != true)
                return;
            string fileName = saveFileDialog.FileName;
            // Deleting first lets FileMode.CreateNew succeed when the user confirmed an overwrite;
            // File.Delete does nothing if the file is absent.
            File.Delete(fileName);
            StreamWriter streamWriter = new StreamWriter(new FileStream(fileName, FileMode.CreateNew), Encoding.Default);
            // Every cell, headers included, is followed by a comma, so each row ends with a
            // trailing comma, and values are written exactly as the rules return them.
            foreach (KeyValuePair<string, Func<object, string>> item in rules)
            {
                streamWriter.Write(item.Key);
                streamWriter.Write(",");
            }
            streamWriter.WriteLine();
            // Each row calls the rules in the same order as the header so the columns line up;
            // e.g. rules [Name, Score] give 'Name,Score,' and then 'A,90,' for each object.
            foreach (dynamic store in studentStores)
            {
                foreach (KeyValuePair<string, Func<object, string>> rule in rules)
                {
                    streamWriter.Write(rule.Value(store));
                    streamWriter.Write(",");
                }
                streamWriter.WriteLine();
            }
            // Close flushes the buffered text and releases the file before the message appears.
            streamWriter.Close();
            _metroMessageBoxService.ShowTextMessage( "导出完成");

        }
        public void ExportStatisticToXlsx(List<ProgressStudentViewModel> list)
        {
            var saveFileDialog = new SaveFileDialog
            {
                Filter = "导出文件 (*.csv)|*.csv",
                FilterIndex = 0,
                RestoreDirectory = true,
                Title = "导出文件保存路径"
            };
            if (saveFileDialog.ShowDialog() != true)
                return;
            string fileName = saveFileDialog.FileName;
            File.Delete(fileName);
            StreamWriter streamWriter = new StreamWriter(new FileStream(fileName, FileMode.CreateNew), Encoding.Default);
          
            // The header order of Id, name and duration must match the per-row writes below.
            streamWriter.Write("Id");
            streamWriter.Write(",");
            streamWriter.Write("姓名");
            streamWriter.Write(",");
            streamWriter.Write("时长");
            streamWriter.Write(",");
            streamWriter.WriteLine();
            foreach (var itm in list)
            {
                streamWriter.Write(itm.Student.Model.Id);
                streamWriter.Write(",");
                streamWriter.Write(itm.Student.Model.Name);
                streamWriter.Write(",");
                streamWriter.Write(itm.Progress);
                streamWriter.Write(",");
                streamWriter.WriteLine();
            }
            streamWriter.Close();
            _metroMessageBoxService.ShowTextMessage("导出完成");
        }
    }
}
