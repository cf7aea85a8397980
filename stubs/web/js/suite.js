// Stand-in for the PritaNor offline web suite's scripts.
document.title = "PritaNor (stand-in)";
