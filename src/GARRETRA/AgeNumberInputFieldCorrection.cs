/*
 * Keeps an InputField's text a positive whole number whenever CheckValue is called.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA
{
    public class AgeNumberInputFieldCorrection : MonoBehaviour
    {
        private InputField _field;

        private void Awake()
        {
            this._field = GetComponent<InputField>();
        }

        private void OnDestroy()
        {
            this._field = null;
        }

        /// <summary>
        /// Empty text is left alone. "0" or "-5" becomes "1", and "007" is rewritten as "7". Text
        /// that int.Parse rejects, including non-digits and values past int range, lands in the
        /// catch and also becomes "1".
        /// </summary>
        public void CheckValue()
        {
            try
            {
                if (!String.IsNullOrEmpty(_field.text))
                {
                    int value = int.Parse(_field.text);

                    if (value <= 0)
                    {
                        _field.text = "1";
                    }
                    else
                    {
                        _field.text = value.ToString();
                    }
                }

            }
            catch (Exception)
            {
                _field.text = "1";
            }
        }
    }
}
