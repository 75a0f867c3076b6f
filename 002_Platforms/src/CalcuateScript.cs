/*
 * Every frame, this combines two typed numbers using the operation chosen in a dropdown, and a
 * public method copies the result or a divide-by-zero message into the answer text. The two
 * methods share only solution and DivideByZero.
 */
using UnityEngine;

public class CalcuateScript : MonoBehaviour
{
    public TMPro.TMP_Text Answer;

    public TMPro.TMP_InputField Num1Text;
    public TMPro.TMP_InputField Num2Text;

    public TMPro.TMP_Dropdown Symbol;

    public bool DivideByZero = false;

    private float solution = 0;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    private float num1 = 0;
    private float num2 = 0;
    void Update()
    {
        // Empty or non-numeric input keeps the last good value, so typing "4a" after "4" still
        // computes with 4.
        float parsed;
        if(Num1Text.text != string.Empty){
            if(float.TryParse(Num1Text.text, out parsed)){
                num1 = parsed;
            }
        }
        if(Num2Text.text != string.Empty){
            if(float.TryParse(Num2Text.text, out parsed)){
                num2 = parsed;
            }
        }

        // Options are matched by exact label text, and any other label leaves solution and the
        // flag unchanged.
        if(Symbol.options[Symbol.value].text == "+ Plus")
        {
            solution = num1 + num2;
            DivideByZero = false;
        }else if(Symbol.options[Symbol.value].text == "- Minus")
        {
            solution = num1 - num2;
            DivideByZero = false;
        }else if(Symbol.options[Symbol.value].text == "x Times")
        {
            solution = num1 * num2;
            DivideByZero = false;
        }else if(Symbol.options[Symbol.value].text == "÷ Divided By")
        {
            // The early return keeps the previous solution, but the flag makes CalcuateAnswer show
            // the message instead.
            if(num2 == 0)
            {
                DivideByZero = true;
                return;
            }
            DivideByZero = false;
            solution = num1 / num2;
        }
    }
    
    public void CalcuateAnswer(){
        if(!DivideByZero)
        {
            Answer.text = solution.ToString();
        }else if(DivideByZero)
        {
            Answer.text = "Cannot Divide by 0";
        }
        
    }
}
