/*
 * Returns a Result flag with a scan id, its status text and its expiry time.
 */
using System;

namespace WinPadTrainingApp.Model
{
    public class GetScanIdDataType
    {
        public bool Result { get; set; }
        public int ScanId { get; set; }
        public string Status { get; set; }
        public DateTime ExpiresTime { get; set; }
    }
}
