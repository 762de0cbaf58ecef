/*
 * Runs one TCP request/response exchange per send, with the connect happening on a background
 * thread and the reply arriving through an asynchronous read callback. Send stores the request,
 * sets CONNECTING and starts ConnectThread, which opens the socket and posts the first read.
 * ReadComplete puts together frames that have a four-byte header: a 16-bit total length and a
 * 16-bit message id, followed by the body. Subclasses turn ids into message objects through
 * createMessage and receive them through onReceiveMessage. _state, _client and _stream are written
 * from the caller's thread, the connect thread and the read callback.
 */
using System;
using System.Net.Sockets;
using System.IO;
using System.Threading;
using System.Security.Cryptography;

namespace GameNetwork
{
	public class MsgCommunicator
	{
		/// <summary>
		/// canSend treats IDLE and every finished or failed state as ready, so only CONNECTING and
		/// REQUESTING count as busy.
		/// </summary>
		public enum State
		{
			IDLE,
			CONNECTING, //未connect;已connect但未响应
			REQUESTING, //request消息已发送，等待response
			RESPONSED,  //成功获得response消息
			ERROR,      //connect或response消息出错
			VERSIONINVALID,	//Version not equal.
			REQUESTFAIL,//发送消息失败
			RESPONSEFAIL,//接收消息失败
		}

		private string ip = "127.0.0.1";
		private int port = 7777;
		protected TcpClient _client;
		private NetworkStream _stream;
		/// <summary>
		/// All three buffers are 81920 bytes, so a frame that outgrows this makes Array.Copy throw,
		/// and ReadComplete turns that into RESPONSEFAIL.
		/// </summary>
		private static readonly int bufferSize = 1024*80;
		private bool _connecting;
		private Thread _connectThread;
		protected TCPMessage _requestMsg;
		protected TCPMessage _responseMsg;
		protected State _state;
		private byte[] _receiveBuffer = new byte[bufferSize];
		private byte[] _sendBuffer = new byte[bufferSize];
		private byte[] _packBuffer = new byte[bufferSize];
		
		/// <summary>
		/// buffIndex counts the bytes of a partial frame held in _packBuffer; 0 means the next read
		/// begins a new frame, whose header length goes into packSize.
		/// </summary>
		private int buffIndex = 0;
		private int packSize = 0;
		
		public MsgCommunicator ()
		{
		}
		
		public TCPMessage responsedMsg
		{
			get{
				return _responseMsg;
			}
		}
		public State state
		{
			get{
				return _state;
			}
		}
		
		//正在通讯
		public bool communicating
		{
			get{
				return !canSend;
			}
		}
		
		//可以发送
		public bool canSend
		{
			get{
				return _state == State.IDLE || _state == State.RESPONSED || _state == State.ERROR || _state == State.VERSIONINVALID || _state == State.REQUESTFAIL || _state == State.RESPONSEFAIL;
			}
		}
		
		/// <summary>
		/// Only stores the endpoint; the socket is opened later, by the thread that Send starts.
		/// </summary>
		public void Connect(string ip, int port)
		{
			this.ip = ip;
			this.port = port;
		}

		/// <summary>
		/// The connect thread is stopped first so it cannot set _client again after the reset;
		/// state returns to IDLE, which makes canSend true.
		/// </summary>
		public void Close()
		{
			CloseConnecThread ();
			if (_client != null) {
				_client.Close ();
				_client = null;
				_stream = null;
			}
			
			_state = State.IDLE;
			_requestMsg = null;
			_responseMsg = null;
		}

		/// <summary>
		/// The field is cleared before Abort, so later calls see no thread; an exception from Abort
		/// is only logged as a warning.
		/// </summary>
		void CloseConnecThread ()
		{
			_connecting = false;
			Thread moribund = _connectThread;
			_connectThread = null;
			try{
		        if(moribund != null)
	            {   
					moribund.Abort ();
	            }
			 }catch(Exception e)		 
			 {
				Log_QL.Warn("CloseConnecThread exception. " + e.Message);
		     }
		}
		
		/// <summary>
		/// Returns true once the connect thread has started, not when the server has the message;
		/// msg is kept in _requestMsg and is not written here.
		/// </summary>
		public bool Send(TCPMessage msg)
		{
			if (!canSend || _connecting) {
				return false;
			}

			_requestMsg = msg;
			_responseMsg = null;
			_state = State.CONNECTING;
			Log_QL.Debug("Connecting " + ip + " " + port ) ;
			_connecting = true;
			CloseConnecThread();
			_connectThread = new Thread (new ThreadStart (ConnectThread));
			_connectThread.Start ();
			return true;
		}
		
		/// <summary>
		/// Blocks in the TcpClient constructor off the caller's thread; on success it posts a read
		/// so that replies reach ReadComplete, and on failure it sets REQUESTFAIL.
		/// </summary>
		private void ConnectThread()
		{
			try {
				_client = new TcpClient (ip, port);
				if (_client.Connected) {
					Log_QL.Debug("Connected " + ip + " " + port ) ;
					_stream = _client.GetStream ();
					_connecting = false;
					AsyncCallback callBack = new AsyncCallback (ReadComplete);
					lock (_stream) {
						Log_QL.Debug(_stream.CanRead +"  " );
						_stream.BeginRead(_receiveBuffer, 0, bufferSize, callBack, null);			
					}
				} else {
					_state = State.REQUESTFAIL;
				}
			} catch (Exception e) {
				Log_QL.Warn("Connect fail. " +  e.Message);
				_state = State.REQUESTFAIL;
			}
			_connecting = false;
		}

		/// <summary>
		/// A read is posted before writing so the reply has a pending read to land in. Example: a
		/// 10-byte body gives size 14, sent as 0x0E, 0x00, the id's low byte, the id's high byte,
		/// then the body.
		/// </summary>
		protected void SendMsg(TCPMessage msg)
		{
			if (_client == null || !_client.Connected) {
				Log_QL.Error("Not connect to server.");
				_state = State.REQUESTFAIL;
				return;
			}
			Log_QL.Debug("Send message " + msg ) ;
			try{
					AsyncCallback callBack = new AsyncCallback (ReadComplete);
					lock (_stream) {
						_stream.BeginRead(_receiveBuffer, 0, bufferSize, callBack, null);			
					}
										
					byte[] body;
					int size;
					MemoryStream mem = new MemoryStream ();
					msg.writeToStream(mem);
					body = mem.ToArray();
					// The size includes the 4-byte header and must fit in the two length bytes.
					size = body.Length + 4; //总包长
					_sendBuffer[0] = (byte)size;
					_sendBuffer[1] = (byte)((size >> 8) & 0xFF);
	                _sendBuffer[2] = (byte)(msg.msgId);
					_sendBuffer[3] = (byte)((msg.msgId >> 8) & 0xFF);
					
					Array.Copy(body, 0, _sendBuffer, 4, body.Length);
					
					lock(_stream){	
						_stream.Write (_sendBuffer, 0, size);
						Log_QL.Debug ("Send " + size);
					}
			}catch (Exception e) {
				Log_QL.Error("SendMsg fail. " + e.Message);
				_state = State.REQUESTFAIL;
				_client.Close ();
			}
		}

    /// <summary>
    /// Runs on the asynchronous read callback's thread, not on the caller's thread.
    /// </summary>
    protected virtual void onReceiveMessage(TCPMessage msg)
    {
      Log_QL.Debug(msg);
    }
		
		/// <summary>
		/// Example: packSize 100 and a first read of 60 bytes; since 60 &lt; 100, the bytes go into
		/// _packBuffer, buffIndex becomes 60 and a new read is posted. A second read of 40 bytes
		/// reaches 100, is appended, and the whole frame is copied back to offset 0 of
		/// _receiveBuffer for parsing.
		/// </summary>
		private void ReadComplete(IAsyncResult ar)
		{
			Log_QL.Debug("ReadComplete");
			int bytes = 0;
			try{
				lock (_stream) {
					bytes = _stream.EndRead(ar);
					// A zero-byte read means the peer closed the connection; throwing sends it to
					// the catch block.
					if (bytes == 0) {
						throw new Exception ("Connect-----Reading data, 0 byte");
					}
					int index = 0;
				
					// The length is read only from the first chunk of a frame; later chunks are
					// pure continuation.
					if(buffIndex == 0){
						ushort size = BitConverter.ToUInt16(_receiveBuffer, index);
						packSize = size;
					}			
				
					Log_QL.Debug("ReadComplete reads = " + bytes + ", index = " + buffIndex + ", size = " + packSize);
					if (buffIndex+bytes < packSize) {
						Array.Copy(_receiveBuffer, 0, _packBuffer, buffIndex, bytes);
						buffIndex += bytes;
						Array.Clear(_receiveBuffer, 0, _receiveBuffer.Length);
						AsyncCallback callBack = new AsyncCallback (ReadComplete);
						lock (_stream) {
							_stream.BeginRead(_receiveBuffer, 0, bufferSize, callBack, null);					
						}					
						return;
					}
				
					if(buffIndex > 0){
						Array.Copy(_receiveBuffer, 0, _packBuffer, buffIndex, bytes);
						Array.Copy(_packBuffer, _receiveBuffer, buffIndex+bytes);
						Array.Clear(_packBuffer, 0, _packBuffer.Length);
					}
				
					ushort ptcl = BitConverter.ToUInt16(_receiveBuffer, index+2);
					Log_QL.Debug("Read package complete. readSize = " + (buffIndex+bytes) + ", size = " + packSize + 
						", ptcl = " + ptcl);
					// The body starts after the 4-byte header and is packSize-4 bytes long; extra
					// bytes from the same read are cleared with the buffer in readMessage.
					readMessage(ptcl, _receiveBuffer, index+4, packSize-4);	
				
					// Resetting makes the next callback start a new frame; no new read is posted
					// here, so the next one comes from SendMsg.
					buffIndex = 0;
					packSize = 0;
				}
			}catch(Exception e){
				// Any failure disposes the stream, marks RESPONSEFAIL and drops the partial frame.
				if (_stream != null)
				{
					_stream.Dispose();
				}
				Log_QL.Error(e.Message);			
				_state = State.RESPONSEFAIL;
				buffIndex = 0;
				packSize = 0;
			}
		}

		/// <summary>
		/// Clears _receiveBuffer after decoding; a null message (unknown id) becomes RESPONSEFAIL
		/// instead of a callback.
		/// </summary>
		private void readMessage(ushort ptcl, byte[] buffer, int index, int length)
		{
			TCPMessage msg = bufferToMessage (ptcl, buffer, index, length);
			Array.Clear(_receiveBuffer, 0, _receiveBuffer.Length);
			if (msg == null) {
				Log_QL.Error("Message is invalid. " + ip + ":" + port + " ptcl = " + ptcl + ", " + length + " bytes.");
				_state = State.RESPONSEFAIL;
			} else {
				Log_QL.Debug("Receive message from " + ip + ":" + port + " ptcl = " + ptcl + ", " + length + " bytes. " + msg);
        onReceiveMessage(msg);
			}
		}
		
		/// <summary>
		/// createMessage picks the concrete type from the id, and the body is read from a
		/// MemoryStream over just the body slice.
		/// </summary>
		private TCPMessage bufferToMessage(ushort ptcl, byte[] buffer, int index, int length)
		{
			Log_QL.Debug("bufferToMessage " + ptcl);
			TCPMessage msg = createMessage(ptcl);
			if (msg == null) {
				Log_QL.Warn("Create message fail. " + ptcl);
				return null;
			}
			Log_QL.Debug("Message created. " + msg);
			MemoryStream mem = new MemoryStream(buffer, index, length);
			msg.readFromStream (mem);
			return msg;
		}

		/// <summary>
		/// The base returns null, so without an override every received message is rejected as
		/// invalid.
		/// </summary>
		protected virtual TCPMessage createMessage (ushort ptcl)
		{
			return null;
		}

    private int messageToBuffer(TCPMessage msg, byte[] buffer, int index, int size)
    {
      MemoryStream mem = new MemoryStream();
      msg.writeToStream(mem);
      int len = mem.Read(buffer, index, size-index);
      return len;
    }
	}
	
}
