/*
 * A MonoBehaviour that exercises nested coroutines. Start launches a main NestableCoroutine and
 * waits on it, and the chained coroutines start further work tied to that main coroutine or to a
 * separate branch, logging as each begins and ends. The protected StartCoroutine and StopCoroutine
 * overloads route to the nestable extension methods, so calls in this class that pass a
 * NestableCoroutine go through them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace LorlaRo.Common
{
    public class UseNestableCoroutineExemple : MonoBehaviour
    {
        private NestableCoroutine _mainCoroutine;
        /// <summary>
        /// Assigning a new main coroutine first stops the previous one, if any, through this
        /// class's NestableCoroutine overload of StopCoroutine.
        /// </summary>
        public NestableCoroutine MainCoroutine
        {
            get
            {
                return _mainCoroutine;
            }
            set
            {
                if (_mainCoroutine != null)
                {
                    StopCoroutine(_mainCoroutine);
                }
                _mainCoroutine = value;
            }
        }


        IEnumerator Start()
        {
            MainCoroutine = this.StartNestableCoroutine(Coroutine1(), true);
            // Yields the main coroutine cast to a Coroutine, so "END Start" is logged only after
            // that wait ends.
            yield return (Coroutine)MainCoroutine;
            Debug.Log("END Start");
        }

        IEnumerator Coroutine1()
        {
            Debug.Log("Coroutine1");
            yield return StartCoroutine(Coroutine2(), MainCoroutine);
            Debug.Log("END Coroutine1");
        }

        /// <summary>
        /// Kept in a field so that Coroutine3, which runs in this branch, can start its own work in
        /// it.
        /// </summary>
        NestableCoroutine branche;
        IEnumerator Coroutine2()
        {
            Debug.Log("Coroutine2");
            yield return new WaitForSeconds(1f);

            //  start nested coroutine (branche)
            branche = null;
            // Coroutine2 waits for neither Coroutine3 nor Coroutine4, so "END Coroutine2" is
            // logged right after both start.
            this.StartNestedCoroutine(Coroutine3(), MainCoroutine, out branche, true);

            //  this coroutine is nested in the main coroutine
            StartCoroutine(Coroutine4(), MainCoroutine);

            Debug.Log("END Coroutine2");
        }

        IEnumerator Coroutine3()
        {
            StartCoroutine(Coroutine7(),branche);
            // Stops the branch right after starting Coroutine7 in it, before Coroutine3 logs
            // anything.
            this.StopNestableCoroutine(branche);


            Debug.Log("Coroutine3");
            yield return new WaitForSeconds(5f);

            Debug.Log("Coroutine32");
            //  without waiting for the nested coroutine
            StartCoroutine(Coroutine5(), branche);
            
            //  waiting for the nested coroutine
            yield return StartCoroutine(Coroutine6(),branche);
            // Logged only after Coroutine6 finishes, because its Coroutine is yielded; Coroutine5
            // is left running without being waited on.
            Debug.Log("END Coroutine3");
        }

        IEnumerator Coroutine4()
        {
            Debug.Log("Coroutine4");
            yield return new WaitForSeconds(5f);
            Debug.Log("END Coroutine4");
        }

        IEnumerator Coroutine5()
        {
            Debug.Log("Coroutine5");
            yield return new WaitForSeconds(10f);
            Debug.Log("END Coroutine5");
        }

        IEnumerator Coroutine6()
        {
            Debug.Log("Coroutine6");
            yield return new WaitForSeconds(10f);
            Debug.Log("END Coroutine6");
        }

        IEnumerator Coroutine7()
        {
            Debug.Log("Coroutine7");
            yield return new WaitForSeconds(10f);
            Debug.Log("END Coroutine7");
        }

        /// <summary>
        /// These overloads reuse the built-in StartCoroutine name but take a NestableCoroutine, so
        /// calls that pass one resolve here and go to the nested start.
        /// </summary>
        protected Coroutine StartCoroutine(IEnumerator coroutine, NestableCoroutine mainCoroutine, bool newBranche = false)
        {
            return this.StartNestedCoroutine(coroutine, mainCoroutine,newBranche);
        }

        protected Coroutine StartCoroutine(IEnumerator coroutine, NestableCoroutine mainCoroutine, out NestableCoroutine result, bool newBranche = false)
        {
            return this.StartNestedCoroutine(coroutine, mainCoroutine, out result, newBranche);
        }

        protected void StopCoroutine(NestableCoroutine coroutine)
        {   
            this.StopNestableCoroutine(coroutine);
        }

        /// <summary>
        /// Stopping a plain Coroutine only logs an error here and stops nothing.
        /// </summary>
        protected void StopCoroutine(Coroutine coroutine)
        {
            Debug.LogError("You Are Stopping The Coroutine But Not The Nested One");
        }

    }
}
