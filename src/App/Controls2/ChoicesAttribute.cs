/*
 * Attribute that attaches a fixed list of strings to a property; ChoicesConverter reads it to fill
 * the grid's drop-down.
 */
using System;

namespace App.Controls2
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class ChoicesAttribute : Attribute
    {
        private string[] choices;

        public ChoicesAttribute(params string[] choices)
        {
            Choices = choices;
        }

        public string[] Choices
        {
            get => choices;
            set => choices = value;
        }
    }
}
