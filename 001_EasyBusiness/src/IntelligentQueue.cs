/*
 * Keeps the inspection types in a static list, read through an XMLProcess built on the user XML
 * path. The static constructor seeds four default types with Ids 1 to 4 when InspectType.xml is
 * absent from the program's xml folder, each through SaveInspectType. Types stays null until
 * InitUserQueue reads the entries back.
 */
using System;
using System.Collections.Generic;
using TelsaFen.Common;
using FenroRen.ManagerBase;
using System.IO;
using EasyBusiness;
using System.Windows;
using System.Windows.Threading;
using ICSharpCode.Core;
using SolteVan.Helper;


namespace EasyBusiness
{
    /// <summary>
    /// 巡检类型
    /// </summary>
    public static class IntelligentQueue
    {
        static XMLProcess xmlProcess;
        static string inspectTypeXmlFilePath;
        static IntelligentQueue()
        {
            xmlProcess = new XMLProcess(SolteVan.Helper.GarnoViaXmlPath.UserXmlFilePath);
            // Resolved against the application's base directory, so the existence check below does
            // not depend on the current working directory.
            inspectTypeXmlFilePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "xml\\InspectType.xml");
            if (!File.Exists(inspectTypeXmlFilePath))
            {
                InspectType t = new InspectType() { Id = 1, Name = "例行巡检" };
                SaveInspectType(t);
                t = new InspectType() { Id = 2, Name = "智能分析巡检" };
                SaveInspectType(t);
                t = new InspectType() { Id = 3, Name = "红外巡检" };
                SaveInspectType(t);
                t = new InspectType() { Id = 4, Name = "临时巡检" };
                SaveInspectType(t);
            }
        }

        public static bool SaveInspectType(InspectType type)
        {
            return xmlProcess.Save<InspectType>(type);    
        }

        /// <summary>
        /// Set only by InitUserQueue, so a later SaveInspectType does not refresh it.
        /// </summary>
        public static List<InspectType> Types { get; set; }

        public static void InitUserQueue()
        {
            Types = xmlProcess.Read<InspectType>();
        }
    }

    /// <summary>
    /// The constructor leaves pageNo and pageSize at 0, so callers set them before the paged
    /// GetRecordResult call.
    /// </summary>
    public class InspectionCondition
    {
        public InspectionCondition(int route_id, string begin_time, string end_time)
        {
            routeid = route_id;
            begintime = begin_time;
            endtime = end_time;
        }

        public int routeid { get; set; }
        public string begintime { get; set; }
        public string endtime { get; set; }
        public int pageNo { get; set; }
        public int pageSize { get; set; }
    }
}
