/*
 * Searches network video recorders for faces that match a chosen image, collects the matching
 * snapshots and turns them into ordered track points. GetNvrPicInfoThread groups the selected
 * channel devices under their parent recorder as 64-slot channel flag arrays and prepares the
 * native input and output structures over pinned buffers. It then calls GetNvrPicInfo once per
 * recorder. GetNvrPicInfo runs the SDK search page by page, parses the returned XML through
 * GetFCSearchResultUrl, and passes each page to DealFCSearchResult, which downloads every match
 * image and appends it to the shared SearchResultImgs collection. CreateFilterTrackPoint later
 * reads such results, and XmlSerializeUtil does the XML (de)serialization used throughout.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using System.Windows.Documents;
using System.Runtime.InteropServices;
using System.IO;
using System.Threading;
using System.Linq;
using FenroRen.LocalSDKControl;
using ICSharpCode.Core;
using IsFitDomain.Common;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.VM;
using FenroRen;
using System.Xml;
using EasyPicMap.Model;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.JsObj;
using TelsaFen.Common;
using GARNOVIA.Common;

namespace EasyPicMap.Manager
{
    public class FaceSearchManager : ObservableObject
    {
        /// <summary>
        /// Backing field of the singleton; the Instance getter creates it on the first read and
        /// returns the same object afterwards.
        /// </summary>
        private static FaceSearchManager _Instance;

        public static FaceSearchManager Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new FaceSearchManager();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Read from settings with a fallback. DealFCSearchResult tests whether the upper-cased
        /// value contains a device template id, so any template id that is a substring of this text
        /// shifts that device's channel numbers by 32.
        /// </summary>
        static string LocalClient_ChannelNeedConvert = PropertyService.Get<string>("LocalClient_ChannelNeedConvert", "WJA_H");
        static AutoResetEvent myEvent = new AutoResetEvent(false);

        /// <summary>
        /// Registration that CheckThreadPool cancels once the thread pool is idle.
        /// </summary>
        private RegisteredWaitHandle rhw;

        /// <summary>
        /// Maps each recorder to a 64-element flag array indexed by channel number, where 1 marks a
        /// channel to search. GetNvrPicInfoThread rebuilds it on every run.
        /// </summary>
        Dictionary<ObjMonitoredVM, uint[]> ChannelArrayDic = new Dictionary<ObjMonitoredVM, uint[]>();
        ObservableCollection<FaceImageFileInfo> _searchResultImgs = new ObservableCollection<FaceImageFileInfo>();

        private FaceSearchManager()
        {
        }

        public ObservableCollection<FaceImageFileInfo> SearchResultImgs
        {
            get
            {
                // Every read of this property raises PropertyChanged, not only assignments.
                RaisePropertyChanged("SearchResultImgs");
                return _searchResultImgs;
            }
            set
            {
                _searchResultImgs = value;
                RaisePropertyChanged("SearchResultImgs");
            }
        }

        public event EventHandler FaceListEvent;

        /// <summary>
        /// Copies the bytes to unmanaged memory, which does not move; the caller frees it with
        /// Marshal.FreeHGlobal.
        /// </summary>
        public IntPtr ByteArrayToIntpr(byte[] bRawData)
        {
            // A null array throws here, before any unmanaged memory is allocated.
            IntPtr atrPic0 = Marshal.AllocHGlobal(bRawData.Length);
            Marshal.Copy(bRawData, 0, atrPic0, bRawData.Length);
            return atrPic0;
        }

        public static byte[] BitmapImageToByteArray(System.Windows.Media.Imaging.BitmapImage bmp)
        {
            byte[] data = null;
            try
            {
                // Only bitmaps created from a stream can be converted; a bitmap loaded from a URI
                // has no StreamSource, so the result is null.
                Stream stream = bmp.StreamSource;
                if (stream != null && stream.Length > 0)
                {
                    // Rewinds first, because the stream may already have been read to its end
                    // while the bitmap was decoded.
                    stream.Position = 0;
                    // Disposing the reader also closes StreamSource. A later call on the same
                    // bitmap therefore fails, is logged, and returns null.
                    using (BinaryReader br = new BinaryReader(stream))
                    {
                        data = br.ReadBytes((int)stream.Length);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Exception("bitmapimagetobytearray", ex);
            }
            return data;
        }

        public void GetNvrPicInfoThread(FaceFilterInfo ffi)
        {
            // Results from a previous search are discarded before the new one starts.
            FaceSearchManager.Instance.SearchResultImgs.Clear();
            ChannelArrayDic.Clear();
            List<ObjMonitoredVM> objvmList = new List<ObjMonitoredVM>();
            if (ffi.DeviceList.Count > 0)
            {
                objvmList.AddRange(ffi.DeviceList.ToList());
            }
            lock (ChannelArrayDic)
            {
                // Iterates backwards because every visited item is removed at the end of the loop;
                // removing from the back leaves the unvisited indexes unchanged.
                for (int i = objvmList.Count - 1; i >= 0; i--)
                {
                    if (i < 0)
                    {
                        break;
                    }
                    ObjMonitoredVM ovm = objvmList[i];
                    // Only channel devices add flags; any other device is simply dropped from the
                    // working list.
                    if (ovm.Model.Template.IsChannel)
                    {
                        // int.Parse throws on a non-numeric channel. A channel of 64 or more
                        // exceeds the 64-slot array and throws IndexOutOfRangeException below.
                        int ch = int.Parse(ovm.Model.mapSDK_channel);
                        if (ch < 0)
                            continue;
                        // Channels are grouped under their parent recorder, which becomes the
                        // dictionary key.
                        var nvr = ObjCfgManager.Instance.FindWorthObj(ovm.Model.ParentId);
                        if (nvr == null)
                            continue;
                        if (ChannelArrayDic.ContainsKey(nvr))
                        {
                            uint[] u0 = new uint[64];
                            // TryGetValue replaces u0 with the stored array, so the flag is added
                            // to the existing set. For example, channels 2 and 5 of one recorder
                            // end up as a single array with slots 2 and 5 set to 1.
                            ChannelArrayDic.TryGetValue(nvr, out u0);
                            u0[ch] = 1;
                            ChannelArrayDic.Remove(nvr);
                            ChannelArrayDic.Add(nvr, u0);
                        }
                        else
                        {
                            uint[] u1 = new uint[64];
                            u1[ch] = 1;
                            ChannelArrayDic.Add(nvr, u1);
                        }
                    }
                    objvmList.Remove(ovm);
                }
            }
            ABILITY_FCSEARCH_INPUT FCSEARCH_INPUT = generateInFaceStruct(ffi);
            ABILITY_FCSEARCH_OUTPUT FCSEARCH_OUTPUT = generateOutFaceStruct(ffi);
            byte[] bypicdata = ffi.SelectedImageBin;
            IntPtr atrPic0 = new IntPtr();
            // The selected image is pinned so its address stays valid while the native search
            // reads it; dwInBufferSize was set to its length in generateInFaceStruct.
            GCHandle hObject = GCHandle.Alloc(bypicdata, GCHandleType.Pinned);
            atrPic0 = hObject.AddrOfPinnedObject();
            FCSEARCH_INPUT.lpInBuffer = atrPic0;
            // 2048 bytes, matching the dwModeBufferSize that generateInFaceStruct declares.
            byte[] bymodeData = new byte[1024 * 2];
            IntPtr atrPic1 = new IntPtr();
            GCHandle hObject1 = GCHandle.Alloc(bymodeData, GCHandleType.Pinned);
            atrPic1 = hObject1.AddrOfPinnedObject();
            FCSEARCH_INPUT.lpModeData = atrPic1;
            // 100 * 1024 = 102400 bytes, matching the dwOutBufferSize set in
            // generateOutFaceStruct. The search writes its XML reply here.
            byte[] ByOutBuffer2 = new byte[1024 * 100];
            IntPtr atrPic2 = new IntPtr();
            GCHandle hObject2 = GCHandle.Alloc(ByOutBuffer2, GCHandleType.Pinned);
            atrPic2 = hObject2.AddrOfPinnedObject();
            FCSEARCH_OUTPUT.lpOutBuffer = atrPic2;
            // Each recorder gets its own filter holding the shared time range and image plus that
            // recorder's channel flags. The same input and output structures, and so the same
            // pinned buffers, are reused for every recorder.
            foreach (var item in ChannelArrayDic)
            {
                FaceFilterInfo _ffi = new FaceFilterInfo();
                _ffi.qryStartTime = ffi.qryStartTime;
                _ffi.qryEndTime = ffi.qryEndTime;
                _ffi.SelectedImageBin = ffi.SelectedImageBin;
                _ffi.NVRDevice = item.Key;
                _ffi.NVRChannels = item.Value;
                GetNvrPicInfo(_ffi, FCSEARCH_INPUT, FCSEARCH_OUTPUT);
            }
            // The pinned buffers are released only after all recorders have been searched; the
            // pointers stored in the structures must not be used after this point.
            if (hObject.IsAllocated)
            {
                hObject.Free();
            }
            if (hObject1.IsAllocated)
            {
                hObject1.Free();
            }
            if (hObject2.IsAllocated)
            {
                hObject2.Free();
            }
        }

        private void CheckThreadPool(object state, bool timeout)
        {
            int availableThreads = 0;
            int maximumThreads = 0;
            int other = 0;
            // Equal available and maximum worker counts mean no pool worker is busy. Only then is
            // the wait registration cancelled, and passing null signals no handle when it is.
            ThreadPool.GetAvailableThreads(out availableThreads, out other);
            ThreadPool.GetMaxThreads(out maximumThreads, out other);
            if (availableThreads == maximumThreads)
            {
                rhw.Unregister(null);
            }
        }

        private ABILITY_FCSEARCH_INPUT generateInFaceStruct(FaceFilterInfo ffi)
        {
            ABILITY_FCSEARCH_INPUT FCSEARCH_INPUT = new ABILITY_FCSEARCH_INPUT();
            // The native side receives the structure's own size in dwSize, which Marshal.SizeOf
            // computes from its layout.
            FCSEARCH_INPUT.dwSize = (uint)Marshal.SizeOf(FCSEARCH_INPUT);
            SDK_TIME struStartTime = new SDK_TIME();
            SDK_TIME struStopTime = new SDK_TIME();
            // Copies each DateTime component into SDK_TIME; the casts to ushort keep the component
            // values, since none of them exceed the ushort range.
            struStartTime.dwYear = (ushort)ffi.qryStartTime.Year;
            struStartTime.dwMonth = (ushort)ffi.qryStartTime.Month;
            struStartTime.dwDay = (ushort)ffi.qryStartTime.Day;
            struStartTime.dwHour = (ushort)ffi.qryStartTime.Hour;
            struStartTime.dwMinute = (ushort)ffi.qryStartTime.Minute;
            struStartTime.dwSecond = (ushort)ffi.qryStartTime.Second;
            struStopTime.dwYear = (ushort)ffi.qryEndTime.Year;
            struStopTime.dwMonth = (ushort)ffi.qryEndTime.Month;
            struStopTime.dwDay = (ushort)ffi.qryEndTime.Day;
            struStopTime.dwHour = (ushort)ffi.qryEndTime.Hour;
            struStopTime.dwMinute = (ushort)ffi.qryEndTime.Minute;
            struStopTime.dwSecond = (ushort)ffi.qryEndTime.Second;
            FCSEARCH_INPUT.struStartTime = struStartTime;
            FCSEARCH_INPUT.struStopTime = struStopTime;
            // Fixed similarity threshold passed to the device for every search.
            FCSEARCH_INPUT.iSimilarity = 85;
            FCSEARCH_INPUT.dwModeBufferSize = 1024 * 2;
            byte[] bypicdata = ffi.SelectedImageBin;
            // Length of the selected image in bytes; a null image throws here.
            FCSEARCH_INPUT.dwInBufferSize = (uint)bypicdata.ToList().Count;
            return FCSEARCH_INPUT;
        }

        private ABILITY_FCSEARCH_OUTPUT generateOutFaceStruct(FaceFilterInfo ffi)
        {
            ABILITY_FCSEARCH_OUTPUT FCSEARCH_OUTPUT = new ABILITY_FCSEARCH_OUTPUT();
            FCSEARCH_OUTPUT.dwSize = (uint)Marshal.SizeOf(FCSEARCH_OUTPUT);
            // GetNvrPicInfoThread overwrites lpOutBuffer with its own pinned buffer of the same
            // size, and that is the buffer the search uses.
            byte[] ByOutBuffer2 = new byte[1024 * 100];
            GCHandle hObject2 = GCHandle.Alloc(ByOutBuffer2, GCHandleType.Pinned);
            IntPtr atrPic2 = hObject2.AddrOfPinnedObject();
            FCSEARCH_OUTPUT.lpOutBuffer = atrPic2;
            FCSEARCH_OUTPUT.dwOutBufferSize = 1024 * 100;
            return FCSEARCH_OUTPUT;
        }

        public void GetNvrPicInfo(FaceFilterInfo ffi, ABILITY_FCSEARCH_INPUT FCSEARCH_INPUT, ABILITY_FCSEARCH_OUTPUT FCSEARCH_OUTPUT)
        {
            int nvrmapid = 0;
            int iFCret = -1;
            int gap = 0;
            int totalMatches = 0;
            // Page size requested from the device; the same value spaces the follow-up pages.
            int maxResults = 30;

            if (ffi.NVRDevice != null)
            {
                JsGatewayInfoForDevlogin nvrUserInfo = null;
                ObjMonitoredVM ovm = ffi.NVRDevice;
                int channel = 0;
                // A channel device resolves its map id and login data through its parent recorder;
                // any other device uses its own id.
                if (ovm.Model.Template.IsChannel)
                {
                    channel = int.Parse(ovm.Model.mapSDK_channel);
                    nvrmapid = ObjCfgManager.Instance.GetIdMapId(ovm.Model.ParentId);
                    nvrUserInfo = ObjCfgManager.Instance.GatewayInfoCache.Where(i => i.Key == ovm.Model.ParentId).FirstOrDefault().Value;
                }
                else
                {
                    nvrmapid = ObjCfgManager.Instance.GetIdMapId(ovm.Model.Id);
                    nvrUserInfo = ObjCfgManager.Instance.GatewayInfoCache.Where(i => i.Key == ovm.Model.Id).FirstOrDefault().Value;
                }
                // Channel flags are filled in only when the structure has none yet.
                if (FCSEARCH_INPUT.dwChan == null)
                    FCSEARCH_INPUT.dwChan = ffi.NVRChannels;
                // The first page starts at position 0.
                FCSEARCH_INPUT.dwSearchPosition = (uint)gap;
                FCSEARCH_INPUT.dwMaxResults = (uint)maxResults;
                // Without a positive map id the recorder cannot be addressed, so no search is
                // made.
                if (nvrmapid <= 0)
                    return;
                // The command code is passed through unchanged. A return value of 0 is treated as
                // success, and dwReturnedXMLSize then gives how many bytes of lpOutBuffer hold the
                // XML reply.
                iFCret = FaceSDKManager.Instance.FaceSearchFaceFunc(nvrmapid, 8001, ref FCSEARCH_INPUT, FCSEARCH_INPUT.dwSize, ref FCSEARCH_OUTPUT, FCSEARCH_OUTPUT.dwSize);
                if (iFCret == 0)
                {
                    FCSearchResult FCret = new FCSearchResult();
                    string xmlString = string.Empty;
                    if (FCSEARCH_OUTPUT.dwReturnedXMLSize > 0)
                    {
                        xmlString = FaceAlarmManager.Instance.IntprToString(FCSEARCH_OUTPUT.lpOutBuffer, (int)FCSEARCH_OUTPUT.dwReturnedXMLSize);
                        // Null when the XML can't be deserialized; in that case no result is
                        // recorded for this recorder.
                        FCret = GetFCSearchResultUrl(xmlString);
                        if (FCret != null)
                        {
                            if (nvrUserInfo != null)
                            {
                                totalMatches = FCret.totalMatches;
                                if (totalMatches > 0)
                                {
                                    DealFCSearchResult(FCret, ovm);
                                    // Follow-up pages start at positions 30 and 60 with 30 results
                                    // each, so one recorder yields at most 90 matches. They run
                                    // only when the first page reported matches and the recorder
                                    // has login info. A page is read only when its call
                                    // succeeded and XML came back.
                                    for (int j = 1; j < 3; j++)
                                    {
                                        int posx = j * 30;
                                        FCSEARCH_INPUT.dwSearchPosition = (uint)posx;
                                        iFCret = FaceSDKManager.Instance.FaceSearchFaceFunc(nvrmapid, 8001, ref FCSEARCH_INPUT, FCSEARCH_INPUT.dwSize, ref FCSEARCH_OUTPUT, FCSEARCH_OUTPUT.dwSize);
                                        FCSearchResult FCretSup = new FCSearchResult();
                                        if (iFCret == 0 && FCSEARCH_OUTPUT.dwReturnedXMLSize > 0)
                                        {
                                            string xmlStringsup = FaceAlarmManager.Instance.IntprToString(FCSEARCH_OUTPUT.lpOutBuffer, (int)FCSEARCH_OUTPUT.dwReturnedXMLSize);
                                            FCretSup = GetFCSearchResultUrl(xmlStringsup);
                                            DealFCSearchResult(FCretSup, ovm);
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
            }
        }

        public void DealFCSearchResult(FCSearchResult FCret, ObjMonitoredVM objvm)
        {
            // Locks the shared result collection so pages from different calls are not appended at
            // the same time.
            lock (SearchResultImgs)
            {
                if (FCret == null || objvm == null)
                    return;
                JsGatewayInfoForDevlogin nvrUserInfo = null;
                if (objvm.Model.Template.IsChannel)
                {
                    nvrUserInfo = ObjCfgManager.Instance.GatewayInfoCache.Where(i => i.Key == objvm.Model.ParentId).FirstOrDefault().Value;
                }
                else
                {
                    nvrUserInfo = ObjCfgManager.Instance.GatewayInfoCache.Where(i => i.Key == objvm.Model.Id).FirstOrDefault().Value;
                }
                // The login data is required because every match image is downloaded with the
                // recorder's user name and password.
                if (nvrUserInfo == null)
                    return;
                int dgap = FCret.numOfMatches;
                var tmp = FCret.totalMatches;
                if (FCret.totalMatches > 0)
                {
                    // Walks numOfMatches entries, the count on this page, while totalMatches only
                    // gates whether the page is processed at all.
                    for (int i = 0; i < dgap; i++)
                    {
                        if (FCret.MatchList[i].facePicURL != null)
                        {
                            if (!string.IsNullOrEmpty(FCret.MatchList[i].facePicURL))
                            {
                                FaceImageFileInfo fi = new FaceImageFileInfo();
                                // Downloads the image without caching; the URL is also kept as
                                // ImagePath.
                                var tmpbitmap = FaceAlarmManager.Instance.GetUrlBitmapImageNotCache(FCret.MatchList[i].facePicURL, nvrUserInfo.userName, nvrUserInfo.pswd);
                                fi.ImagePath = FCret.MatchList[i].facePicURL;
                                // The id is the MD5 of the URL, so the same picture URL always
                                // gets the same PicId.
                                fi.PicId = MD5Common.GetMd5(fi.ImagePath);
                                fi.ImgSource = tmpbitmap;
                                fi.ImageTime = FCret.MatchList[i].snapTime.ToString();
                                fi.Similarity = FCret.MatchList[i].similarity.ToString();
                                int channelTmp = FCret.MatchList[i].channelID;
                                // For matching templates the reported channel is shifted before
                                // lookup; for example, channel 3 is searched in the route cache as
                                // "35".
                                if (LocalClient_ChannelNeedConvert.ToUpper().Contains(objvm.Model.Template.Id))
                                {
                                    channelTmp += 32;
                                }
                                // Finds the route whose gateway is this recorder and whose channel
                                // text equals the converted number, which links the match to a map
                                // object.
                                var route = ObjCfgManager.Instance.JsRouterCache.Where(x => x.Value.gatewayId == objvm.Model.Id && x.Value.mapSDK_channel == channelTmp.ToString()).FirstOrDefault().Value;
                                if (route != null)
                                {
                                    var _objvm = ObjCfgManager.Instance.FindWorthObj(route.objId);
                                    if (_objvm != null)
                                    {
                                        fi.ObjVm = _objvm;
                                    }
                                    else
                                    {
                                        LogHelper.Error("Error：DealFCSearchResult:", "Can not get Nvr Channel Info");
                                        // A missing route or object stops the whole page: matches
                                        // already added stay in the collection, and the rest are
                                        // skipped.
                                        return;
                                    }
                                }
                                else
                                {
                                    LogHelper.Error("Error：DealFCSearchResult:", "Can not get Nvr Channel Info");
                                    return;
                                }
                                // Stores the moment of insertion, not the snapshot time, as a
                                // yyyyMMddHHmmss number; because of that digit order, numeric
                                // order equals time order, which CreateFilterTrackPoint sorts by.
                                fi.SortTime = Convert.ToInt64(DateTime.Now.ToString("yyyyMMddHHmmss"));
                                SearchResultImgs.Add(fi);
                            }
                        }

                    }
                }
            }
        }

        public FCSearchResult GetFCSearchResultUrl(string xmlString)
        {
            FCSearchResult fcrz = null;
            if (!string.IsNullOrEmpty(xmlString))
            {
                // Removes the version and default-namespace attributes so the root element
                // deserializes into FCSearchResult without namespace qualification. Only that
                // exact attribute text is removed.
                string tmpXmlstring = xmlString.Replace(" version=\"1.0\" xmlns=\"http://www.std-cgi.com/ver20/XMLSchema\"", "");
                // XmlSerializeUtil returns null on any parse failure, so the caller receives null
                // both for empty input and for malformed XML.
                fcrz = (FCSearchResult)XmlSerializeUtil.Deserialize(typeof(FCSearchResult), tmpXmlstring);
            }
            return fcrz;
        }

        public void XMLToObject(string xmlString)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, the document fetches no external resources while loading.
            doc.XmlResolver = null;
            // Only the version attribute is removed here; the default namespace stays, so the
            // XPath query below needs the "ns" prefix bound to it.
            string tmpXmlstring = xmlString.Replace(" version=\"1.0\"", "");
            doc.LoadXml(tmpXmlstring);
            XmlElement objRoot = doc.DocumentElement;

            XmlNamespaceManager nameSap = new XmlNamespaceManager(doc.NameTable);
            nameSap.AddNamespace("ns", "http://www.std-cgi.com/ver20/XMLSchema");

            XmlNodeList nodes = objRoot.SelectNodes("//ns:MatchList/ns:MatchElement", nameSap);
            for (int i = 0; i < nodes.Count; i++)
            {
                // OuterXml of each element carries the namespace declaration, which is stripped so
                // the element deserializes into MatchElement.
                string elementXml = CleanXmlnsTag(nodes[i].OuterXml);
                MatchElement mz = (MatchElement)XmlSerializeUtil.Deserialize(typeof(MatchElement), elementXml);
            }
        }

        protected string CleanXmlnsTag(string xml)
        {
            // Exact text replacement: only a declaration written with this URI and one leading
            // space is removed.
            xml = xml.Replace(" xmlns=\"http://www.std-cgi.com/ver20/XMLSchema\"", "");
            return xml;
        }

        public Dictionary<int, DrawPanel> CreateFilterTrackPoint(ObservableCollection<ObjMonitoredVM> FilterListDevice, List<FaceImageFileInfo> FilterListImage)
        {
            Dictionary<int, DrawPanel> TrackPointCache = new Dictionary<int, DrawPanel>();
            int i = 0;
            if (FilterListImage != null)
            {
                // Images are ordered by SortTime, oldest first, before they are numbered.
                foreach (var item in FilterListImage.OrderBy(item => item.SortTime).ToList())
                {
                    if (FilterListImage != null)
                    {
                        // Keeps only images whose device appears in the device filter.
                        if (FilterListDevice.Where(FLD_item => FLD_item.Id == item.ObjVm.Id).FirstOrDefault() != null)
                        {
                            var tmp = new DrawPanel();
                            // Kept images are numbered consecutively from 0, and that number is
                            // the key. For example, with three images where the middle one's
                            // device is filtered out, the keys are 0 and 1.
                            tmp.seq = i;
                            tmp.TipText = item.ImageTime;
                            tmp.DeviceId = item.ObjVm.Id;
                            if (TrackPointCache.ContainsKey(i))
                            {
                                TrackPointCache.Remove(i);
                            }
                            TrackPointCache.Add(i, tmp);
                            i++;
                        }
                    }
                }
            }
            // Empty when FilterListImage is null or no image passes the device filter.
            return TrackPointCache;
        }
    }

    public class XmlSerializeUtil
    {
        /// <summary>
        /// 反序列化XML
        /// </summary>
        public static object Deserialize(Type type, string xml)
        {
            // Any exception, from malformed XML to a type mismatch, yields null instead of
            // propagating.
            try
            {
                using (StringReader sr = new StringReader(xml))
                {
                    XmlReaderSettings settings = new XmlReaderSettings();
                    // DTDs are skipped and no resolver is set, so the reader fetches nothing
                    // external.
                    settings.DtdProcessing = DtdProcessing.Ignore;
                    settings.XmlResolver = null;
                    using (XmlReader reader = XmlReader.Create(sr, settings))
                    {
                        System.Xml.Serialization.XmlSerializer xmldes = new System.Xml.Serialization.XmlSerializer(type);
                        return xmldes.Deserialize(reader);
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Unlike the string overload, this one does not catch errors; deserialization exceptions
        /// reach the caller.
        /// </summary>
        public static object Deserialize(Type type, Stream stream)
        {
            System.Xml.Serialization.XmlSerializer xmldes = new System.Xml.Serialization.XmlSerializer(type);
            return xmldes.Deserialize(stream);
        }

        /// <summary>
        /// 序列化XML
        /// </summary>
        public static string Serializer(Type type, object obj)
        {
            // Serializes into memory, rewinds to the start, and reads the whole stream back as
            // text; both the reader and the stream are disposed before the string is returned.
            MemoryStream Stream = new MemoryStream();
            System.Xml.Serialization.XmlSerializer xml = new System.Xml.Serialization.XmlSerializer(type);
            xml.Serialize(Stream, obj);
            Stream.Position = 0;
            StreamReader sr = new StreamReader(Stream);
            string str = sr.ReadToEnd();

            sr.Dispose();
            Stream.Dispose();

            return str;
        }
    }
}
