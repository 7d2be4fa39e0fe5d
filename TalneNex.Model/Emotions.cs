/*
 * Carries one entry made of a phrase, a type, a URL, a category, a hot flag and an ordering
 * number, each read and written straight through its property. Every string field starts as an
 * empty string rather than null, so the getters return "" on an object nobody filled in. The hot
 * flag starts false and the order number starts at 0.
 */
using System;

namespace TalneNex.Model
{
    public class Emotions
    { 
        private string strPhrase = "";
        private string strType = "";
        private string strUrl = "";
        private bool bIsHot = false;
        /// <summary>
        /// There is no range check, so negative numbers and duplicate numbers across entries are
        /// stored as given, and any sorting by this value is left to the caller.
        /// </summary>
        private int iOrderNumber = 0;
        private string strCategory = "";
        
        public string Phrase
        {
            set
            {
                this.strPhrase = value;
            }
            get
            {
                return this.strPhrase;
            }
        }
        public string Type
        {
            set
            {
                this.strType = value;
            }
            get
            {
                return this.strType;
            }
        }
        public string Url
        {
            set
            {
                this.strUrl = value;
            }
            get
            {
                return this.strUrl;
            }
        }
        public bool IsHot
        {
            set
            {
                this.bIsHot = value;
            }
            get
            {
                return this.bIsHot;
            }
        }
        public int OrderNumber
        {
            set
            {
                this.iOrderNumber = value;
            }
            get
            {
                return this.iOrderNumber;
            }
        }
        public string Category
        {
            set
            {
                this.strCategory = value;
            }
            get
            {
                return this.strCategory;
            }
        }
    }
}
