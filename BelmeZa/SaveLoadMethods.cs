/*
 * Defines the reader and writer that SaveMethodGlobal calls through its static ReadWriteInstance,
 * passing a resolved file path and every manager registered under that file's key; while
 * ReadWriteInstance is unset, those calls log and return false.
 */
using System.Collections.Generic;

namespace BelmeZa
{
	public interface SaveLoadMethods
	{
		//Save data to files
		bool SaveToFile(string a_Path, List<SaveMethodGlobal.RegisteredDataFile> a_RegsData);
		/// <summary>
		/// The partial calls get a manager id along with the file's whole registration list.
		/// </summary>
		bool SavePartialToFile(string a_Path, string a_ManagerId, List<SaveMethodGlobal.RegisteredDataFile> a_RegsData);
		
		//Load data to files
		bool LoadFromFile(string a_Path, List<SaveMethodGlobal.RegisteredDataFile> a_RegsData);
		bool LoadPartialFromFile(string a_Path, string a_ManagerId, List<SaveMethodGlobal.RegisteredDataFile> a_RegsData);
	}
}
