/*
 * Plain record pairing a macid with a channel number and device state.
 */
namespace FenroRen.ObjM.JsObj
{
   public class WorthChannel
    {
       public string macid { get; set; }
       public int channelID { get; set; }
       public int devstate { get; set; }
    }
}
