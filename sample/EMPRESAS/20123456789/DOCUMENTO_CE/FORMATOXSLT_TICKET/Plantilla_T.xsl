<?xml version="1.0" encoding="utf-8"?>
<!-- Ticket layout. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:template match="/">
    <html>
      <head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /></head>
      <body style="width: 280px">
        <p><xsl:value-of select="//EmiRznSoc" /><br />R.U.C. <xsl:value-of select="//EmiNumDoc" /></p>
        <p>Ticket <xsl:value-of select="//ID_CE" /><br />Fecha: <xsl:value-of select="//FEmision" /></p>
        <p>Cliente: <xsl:value-of select="//RecNumDocu" /></p>
        <xsl:for-each select="//LINEA"><p><xsl:value-of select="LnCantidad" /> x <xsl:value-of select="LnDescrip" /></p></xsl:for-each>
        <p>Total: <xsl:value-of select="//TotImporTotal" /></p>
        <p>Hash: <xsl:value-of select="//CASFIRMA" /></p>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
