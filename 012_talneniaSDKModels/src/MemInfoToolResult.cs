/*
 * Turns a JSON memory diagnostic result into byte counts, matching display strings, a memory load
 * value, and lists of memory modules and page files. Deserialize runs the base step first, then
 * reads each field from the raw JSON object, formats the counts and builds the two lists. Any
 * exception is logged rather than thrown, so callers see whatever was set before the failure.
 */
using System;
using Newtonsoft.Json;
using Microsoft.Practices.Prism.Logging;

namespace talnenia.SDKModels
{
    public class MemInfoToolResult : ToolResultModelBase
    {
        /// <summary>
        /// Raw byte counts read from the JSON; they stay null until Deserialize succeeds on a JSON
        /// object.
        /// </summary>
        public long? PhysicalTotal { get; private set; } // Byte
        public long? PhysicalFree { get; private set; } // Byte
        public long? PagefileTotal { get; private set; } // Byte
        public long? PagefileFree { get; private set; } // Byte
        public long? VirtualTotal { get; private set; } // Byte
        public long? VirtualFree { get; private set; } // Byte

        /// <summary>
        /// Display strings produced from the nullable byte counts above, so they are only set once
        /// those counts have been read.
        /// </summary>
        public string PhysicalTotalFmt { get; private set; }
        public string PhysicalFreeFmt { get; private set; }
        public string PagefileTotalFmt { get; private set; }
        public string PagefileFreeFmt { get; private set; }
        public string VirtualTotalFmt { get; private set; }
        public string VirtualFreeFmt { get; private set; }

        /// <summary>
        /// Stays 0 when the JSON holds no plain value under memoryLoad.
        /// </summary>
        public int MemoryLoad { get; private set; }

        public MemSlotList memSlots;
        public PageFileList pageFiles;

        public MemInfoToolResult(Object RawResult) : base(RawResult)
        {
        }

        /// <summary>
        /// Must be called before any property is read, since the constructor only hands the raw
        /// result to the base class.
        /// </summary>
        public override void Deserialize()
        {
            base.Deserialize();

            try
            {
                // Input that is not a JSON object leaves every property and list at its default,
                // with nothing logged.
                if (this.RawData is Newtonsoft.Json.Linq.JObject)
                {
                    // 설치된 물리 메모리 크기(Byte)
                    PhysicalTotal = this.RawData.physicalTotal;

                    // 사용 가능한 물리 메모리 크기(Byte)
                    PhysicalFree = this.RawData.physicalFree;

                    // 페이지 파일 크기(Byte)
                    PagefileTotal = this.RawData.pagefileTotal;

                    // 사용 가능한 페이지 파일 크기(Byte)
                    PagefileFree = this.RawData.pagefileFree;

                    // 가상 메모리 총 크기(Byte)
                    VirtualTotal = this.RawData.virtualTotal;

                    // 사용 가능한 가상 메모리 크기(Byte)
                    VirtualFree = this.RawData.virtualFree;

                    MemoryLoad = 0;
                    // A missing key or a nested object or array fails this check, so MemoryLoad
                    // keeps its default of 0.
                    if (this.RawData.memoryLoad is Newtonsoft.Json.Linq.JValue)
                    {
                        MemoryLoad = this.RawData.memoryLoad;
                    }

                    // 설치된 물리 메모리 크기(Byte)
                    PhysicalTotalFmt = Controller.Utils.FormatBytes(PhysicalTotal);

                    // 사용 가능한 물리 메모리 크기(Byte)
                    PhysicalFreeFmt = Controller.Utils.FormatBytes(PhysicalFree);

                    // 페이지 파일 크기(Byte)
                    PagefileTotalFmt = Controller.Utils.FormatBytes(PagefileTotal);

                    // 사용 가능한 페이지 파일 크기(Byte)
                    PagefileFreeFmt = Controller.Utils.FormatBytes(PagefileFree);

                    // 가상 메모리 총 크기(Byte)
                    VirtualTotalFmt = Controller.Utils.FormatBytes(VirtualTotal);

                    // 사용 가능한 가상 메모리 크기(Byte)
                    VirtualFreeFmt = Controller.Utils.FormatBytes(VirtualFree);

                    // 메모리 모듈 목록
                    memSlots = new MemSlotList(this.RawData.memSlots);

                    // 페이지 파일 목록
                    pageFiles = new PageFileList(this.RawData.pageFiles);
                }
            }
            catch (Exception e)
            {
                // The error goes no further than this log, and fields assigned before the failing
                // step keep their values.
                Logging.Log(talnenia.Common.CommonUtil.GetCurrentMethodName(), e, Category.Exception, Priority.Medium, true);
            }
        }
    }
}
