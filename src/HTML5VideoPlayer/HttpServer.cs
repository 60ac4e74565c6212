using System;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Web;

namespace HTML5VideoPlayer
{
    // ----------------------------------------------------------------------------
    //     state machine for parsing input requests or request received
    // ----------------------------------------------------------------------------
    enum RState
    { METHOD, URL, URLPARM, URLVALUE, VERSION, HEADERKEY, HEADERVALUE, BODY, OK }

    /// <summary>
    /// Args and Headers are untyped Hashtables, so readers must cast their keys and values.
    /// BodySize is meant to match the length of BodyData.
    /// </summary>
    public struct HTTPRequestStruct
    {
        public string Method;
        public string URL;
        public string Version;
        public Hashtable Args;
        public bool Execute;
        public Hashtable Headers;
        public int BodySize;
        public byte[] BodyData;
    };

    // ---------------------------------------
    //     return status codes
    // ---------------------------------------
    enum RespState { OK = 200, BAD_REQUEST = 400, NOT_FOUND = 404 }

    /// <summary>
    /// status takes the numeric codes of RespState, for example 404 for NOT_FOUND. Headers is an
    /// untyped Hashtable.
    /// </summary>
    public struct HTTPResponseStruct
    {
        public int status;
        public string version;
        public Hashtable Headers;
        public int BodySize;
        public byte[] BodyData;
        public System.IO.FileStream fs;
    };
}
