/*
 * Holds a template type name with four integer weights, one each for the top, neck, body and
 * buttons parts.
 */
namespace Tizen.TV.Service.Wizard.Activity
{
    public class TemplateParam
    {
        public string templateType;
        public int topWeight;
        public int neckWeight;
        public int bodyWeight;
        public int buttonsWeight;

        /// <summary>
        /// buttonsWeight defaults to 0, so callers can leave it out.
        /// </summary>
        public TemplateParam(string templateType, int topWeight, int neckWeight, int bodyWeight, int buttonsWeight = 0)
        {
            this.templateType = templateType;
            this.topWeight = topWeight;
            this.neckWeight = neckWeight;
            this.bodyWeight = bodyWeight;
            this.buttonsWeight = buttonsWeight;
        }

        /// <summary>
        /// Copies each field from templateParam; a null argument throws NullReferenceException.
        /// </summary>
        public TemplateParam(TemplateParam templateParam)
        {
            this.templateType = templateParam.templateType;
            this.topWeight = templateParam.topWeight;
            this.neckWeight = templateParam.neckWeight;
            this.bodyWeight = templateParam.bodyWeight;
            this.buttonsWeight = templateParam.buttonsWeight;
        }
    }

}
