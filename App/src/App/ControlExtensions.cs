/*
 * Runs a delegate on the thread that owns a control: when InvokeRequired is true it goes through
 * Control.Invoke, which waits for it to finish, otherwise it is called directly; overloads pass
 * zero, one or two arguments.
 */
using System;
using System.Windows.Forms;

namespace App
{
    public static class ControlExtensions
    {
        public static void InvokeIfRequired( this Control c, Action action )
        {
            if( c.InvokeRequired )
            {
                c.Invoke( action );
            }
            else
            {
                action();
            }
        }

        public static void InvokeIfRequired<T1>( this Control c, Action<T1> action, T1 t1 )
        {
            if( c.InvokeRequired )
            {
                // Invoke takes the arguments as an object array, in the delegate's parameter
                // order.
                c.Invoke( action, new object[ 1 ] { t1 } );
            }
            else
            {
                action( t1 );
            }
        }

        public static void InvokeIfRequired<T1, T2>( this Control c, Action<T1, T2> action, T1 t1, T2 t2 )
        {
            if( c.InvokeRequired )
            {
                c.Invoke( action, new object[ 2 ] { t1, t2 } );
            }
            else
            {
                action( t1, t2 );
            }
        }
    }
}
