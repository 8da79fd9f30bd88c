using FileDbHandler;
using System;
using System.Diagnostics;
using System.IO.Ports;
using System.Threading;

namespace TALRARIO.Model
{
    public class ACA3700SerialPort : SerialPort
    {
        public ACA3700SerialPort(String portName, Int32 baudRate, Parity parity, Int32 dataBits, StopBits stopBits, Int32 readTimeout, Int32 writeTimeout) : base(portName, baudRate, parity, dataBits, stopBits)
        {
            this.ReadTimeout = readTimeout;
            this.WriteTimeout = writeTimeout;
        }

        // 시리얼 포트 접근시 배치되지 않은 명령에 의한 다른 쓰레드 개입을 최소화 하기위한 접근 제어용 lock 객체
        private readonly Object m_lockObject = new Object();

        /// <summary>
        /// SendAndRecevie를 이용하여 명령어 전송후 수신을 수행후 recevieBytesMin bytes 이상일경우 문제가 없다고 결과를 반환
        /// </summary>
        /// <param name="sendBuffer">시리얼 포트로 전송할 명령을 string으로 정의한 객체</param>
        /// <param name="readBuffer">receive된 명령어를 저장하기 위한 레퍼런스 string 객체</param>
        /// <param name="recevieBytesMin">수신 확인에 필요한 최소한의 수신 바이트 수</param>
        /// <param name="recevieBytesMax">수신 확인에 필요한 최대의 수신 바이트 수</param>
        /// <returns></returns>
        public bool SendAndReceive(String sendBuffer, ref String readBuffer, Int32 recevieBytesMin, Int32 recevieBytesMax)
        {
            // The lock holds the port for the whole write-then-read, so replies from other
            // threads' commands cannot interleave.
            lock (m_lockObject)
            {
                try
                {
                    if (!this.IsOpen)
                    {
                        return false;
                    }

                    // 전송전 수신 버퍼 초기화
                    readBuffer = String.Empty;
                    // Clearing both buffers first keeps stale bytes from an earlier exchange out
                    // of this reply.
                    this.DiscardOutBuffer();
                    this.DiscardInBuffer();

                    // 텍스트 전송
                    this.Write(sendBuffer.ToCharArray(), 0, sendBuffer.Length);

                    // Read Timeout 체크를 위해 stopwatch 객체 시작
                    Stopwatch stopWatch = Stopwatch.StartNew();

                    // 리드 버퍼를 초기화하고 읽기 타임 아웃 확인
                    while (stopWatch.ElapsedMilliseconds < this.ReadTimeout && this.BytesToRead < recevieBytesMin)
                    {
                        // 1ms sleep
                        Thread.Sleep(1);
                    }

                    // max연산이 있고 아직 timeout이 발생하지 않았으면 5ms추가 대기
                    if ((recevieBytesMax > recevieBytesMin) && stopWatch.ElapsedMilliseconds < this.ReadTimeout)
                    {
                        Thread.Sleep(5);
                    }

                    // timeout시 수신 처리 대신 false 처리
                    if (stopWatch.ElapsedMilliseconds >= this.ReadTimeout)
                    {
                        DebugLog.Add("ACA3700SerialPort::SendAndReceive: Timed out");
                        return false;
                    }

                    // 리드 처리
                    Char[] readData = new char[BytesToRead];
                    this.Read(readData, 0, BytesToRead);
                    readBuffer = new string(readData);
                    return true;
                }
                catch (ArgumentNullException argNullE)
                {
                    DebugLog.Add("ACA3700SerialPort::SendAndReceive: ArgumentNullException. Message:" + argNullE.Message);
                }
                catch (InvalidOperationException invalOpE)
                {
                   DebugLog.Add("ACA3700SerialPort::SendAndReceive: InvalidOperationException. Message:" + invalOpE.Message);
                }
                catch (ArgumentOutOfRangeException argOutRangeE)
                {
                    DebugLog.Add("ACA3700SerialPort::SendAndReceive: ArgumentOutOfRangeException. Message:" + argOutRangeE.Message);
                }
                catch (ArgumentException argE)
                {
                    DebugLog.Add("ACA3700SerialPort::SendAndReceive: ArgumentException. Message:" + argE.Message);
                }
                catch (TimeoutException toE)
                {
                    DebugLog.Add("ACA3700SerialPort::SendAndReceive: TimeoutException. Message:" + toE.Message);
                }
                // Every caught exception ends here, returning false with readBuffer possibly
                // already cleared.
                return false;
            }
        }
    }
}
