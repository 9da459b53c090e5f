/*
 * Declares a generic four-argument delegate whose last argument is passed by reference.
 */
using System.Runtime.CompilerServices;

namespace DelegateSupport
{
	internal delegate TResult RefInvoker<T1, T2, T3, T4, TResult>(T1 p0, T2 p1, T3 p2, ref T4 p3);
}
