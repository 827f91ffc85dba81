using System.IO.Ports;

namespace sctransp {
	/// <summary>
	/// Parity used to check data during serial data transfer.
	/// </summary>
	public enum Parity : byte {
		/// <summary>
		/// Values 0 to 4 match System.IO.Ports.Parity numbering.
		/// </summary>
		No				= 0,
		Odd				= 1,
		Even			= 2,
		/// <summary>
		/// Parity bit is always set to 1.
		/// </summary>
		Mark			= 3,
		/// <summary>
		/// Parity bit is always set to 0.
		/// </summary>
		Space			= 4,
	};

	/// <summary>
	/// Stop bit length during serial data transfer.
	/// </summary>
	public enum StopBits : byte {
		/// <summary>
		/// Numbering differs from System.IO.Ports.StopBits, where One is 1, so convert by name, not
		/// by cast.
		/// </summary>
		Bits1			= 0,
		Bits1_5			= 1,
		Bits2			= 2,
	};
};
