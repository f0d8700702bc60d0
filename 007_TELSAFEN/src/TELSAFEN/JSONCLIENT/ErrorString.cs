/*
 * Event argument that carries one error description as text, set in the constructor and read-only
 * afterwards.
 */
using System;

namespace TELSAFEN.JSONCLIENT
{
    /// <summary>
    /// 连接失败等错误的描述
    /// </summary>
    public class ErrorString : EventArgs
    {
        public ErrorString(string error)
        {
            this.Error = error;
        }

        public string Error { get; private set; }
    }
}
