/*
 * Bytes taken from source are copied into history at their absolute offset modulo bufferSize, so
 * the ring always holds the last bufferSize bytes read. While position is below bytesRead, Read
 * and ReadByte replay bytes from history. Once position catches up, they read from source and
 * extend bytesRead.
 */
using System;
using System.IO;

using Com.Objsys.Asn1.Runtime;

/// <summary>
/// Read-only wrapper that keeps the most recently read bytes in a ring buffer,
/// so that the position can be moved back within that window.
/// </summary>
internal sealed class RewindableStream : Stream
{
	private readonly Stream source;
	/// <summary>
	/// Ring buffer of length bufferSize; the byte at absolute offset n lives at index n %
	/// bufferSize.
	/// </summary>
	private readonly byte[] history;
	/// <summary>
	/// Total bytes ever taken from source; this is the upper bound for position.
	/// </summary>
	private int bytesRead;
	/// <summary>
	/// Current logical offset, kept between bytesRead - bufferSize and bytesRead.
	/// </summary>
	private int position;
	private int bufferSize;
	private bool canRewind;

	public RewindableStream(Stream source, int bufferSize)
	{
		this.source = source;
		this.bufferSize = bufferSize;
		history = new byte[bufferSize];
		position = 0;
		bytesRead = 0;
		canRewind = true;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
			source.Dispose();
		base.Dispose(disposing);
	}

	public override bool CanWrite
	{
		get { return source.CanWrite; }
	}

	public override long Length
	{
		get { return source.Length; }
	}

	public override bool CanTimeout
	{
		get { return source.CanTimeout; }
	}

	public override int ReadTimeout
	{
		get { return source.ReadTimeout; }
	}

	public override int WriteTimeout
	{
		get { return source.WriteTimeout; }
	}

	public override bool CanSeek
	{
		get { return true; }
	}

	public override bool CanRead
	{
		get { return true; }
	}

	public bool CanRewind()
	{
		return canRewind;
	}

	public override void SetLength(long value)
	{
		source.SetLength(value);
	}

	public override long Position
	{
		get { return position; }
		set
		{
			// Only offsets still held in the ring are allowed: with bufferSize 8 and bytesRead 10,
			// values 2 to 10 pass, while 1 or 11 throw Asn1InvalidLengthException.
			if (value > bytesRead)
				throw new Asn1InvalidLengthException();
			if (value < bytesRead - bufferSize)
				throw new Asn1InvalidLengthException();
			position = (int)value;
		}
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		int fromHistory = 0;
		int historyIndex = position % bufferSize;
		int fromSource = 0;
		long start = Position;

		// The replay can come in two pieces across the ring's end. For example, position 6,
		// bytesRead 10, bufferSize 8 and count 6 copy history[6..7] and then history[0..1],
		// leaving 2 bytes to read from source.
		if (position != bytesRead)
		{
			fromHistory = Math.Min(bytesRead - position, count);
			int firstHistory = Math.Min(fromHistory, bufferSize - historyIndex);
			Array.Copy(history, historyIndex, buffer, offset, firstHistory);
			if (firstHistory < fromHistory)
				Array.Copy(history, 0, buffer, offset + firstHistory, fromHistory - firstHistory);
			position += fromHistory;
			historyIndex = position % bufferSize;
		}

		int remaining = count - fromHistory;
		if (remaining > 0)
		{
			// A short or zero read from source is accepted; only the bytes actually returned
			// advance bytesRead and position.
			fromSource = source.Read(buffer, offset + fromHistory, remaining);
			if (fromSource > 0)
			{
				bytesRead += fromSource;
				position += fromSource;
			}
		}

		if (fromSource > 0)
		{
			int sourceOffset = offset + fromHistory;
			// When one read returns more bytes than the ring holds, only its last bufferSize bytes
			// are stored. They start at position % bufferSize, which is where the oldest of them
			// belongs.
			if (fromSource > bufferSize)
			{
				int tailIndex = position % bufferSize;
				int tailOffset = sourceOffset + (fromSource - bufferSize);
				Array.Copy(buffer, tailOffset, history, tailIndex, bufferSize - tailIndex);
				Array.Copy(buffer, tailOffset + (bufferSize - tailIndex), history, 0, tailIndex);
			}
			else
			{
				// historyIndex was taken after the replay step, so it is where the first fresh
				// byte goes; the copy wraps to index 0 if needed.
				int firstPart = Math.Min(fromSource, bufferSize - historyIndex);
				Array.Copy(buffer, sourceOffset, history, historyIndex, firstPart);
				if (firstPart < fromSource)
					Array.Copy(buffer, sourceOffset + firstPart, history, 0, fromSource - firstPart);
			}
		}

		// Count delivered from history and source together.
		return position - (int)start;
	}

	public override int ReadByte()
	{
		int value = -1;
		// Replaying a byte that was already read does not touch source.
		if (position < bytesRead)
		{
			value = history[position % bufferSize];
		}
		else
		{
			value = source.ReadByte();
			if (value >= 0)
			{
				bytesRead++;
				history[position % bufferSize] = (byte)value;
			}
		}

		if (value >= 0)
			position++;
		return value;
	}

	public override void Flush()
	{
		source.Flush();
	}

	public override void Close()
	{
		source.Close();
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		source.Write(buffer, offset, count);
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		return 0L;
	}
}
